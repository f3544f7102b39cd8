/*
 * Drives a 2D preview in UI: Play loads a tk2d animation library from Resources and plays a clip,
 * while a weapon overlay follows the body sprite. Awake hooks the body's UICollectionTexture so
 * that each sprite change calls EquipWeapon with the name stored by SetWeapon. EquipWeapon picks
 * the sprite "<weapon>_<body sprite>" from the "Weapon" collection, creating the overlay child on
 * first use. It then scales and offsets the overlay to fit the body frame.
 */
using UnityEngine;
/// <summary>
/// 预览2d精灵动画
/// </summary>
public class SpritePreview : MonoBehaviour
{
    public UITextureAnimator animator;//有可能挂载在此脚本所在游戏物体下
    UICollectionTexture collectionTexture;
    UICollectionTexture weaponTexture;
    /// <summary>
    /// The weapon name prefix applied on each sprite change. Empty means no weapon is shown.
    /// </summary>
    string weaponName = "";

    void Awake()
    {
        // The hook is registered only when the body texture sits on this object. Otherwise sprite
        // changes never update the weapon.
        collectionTexture = gameObject.GetComponent<UICollectionTexture>();
        if(collectionTexture != null)
        {
            collectionTexture.spriteChange = SpriteChange;
        }
    }
    /// <summary>
    /// 动画播放
    /// </summary>
    /// <param name="_collectionName">动画Collection名称</param>
    /// <param name="_clipNames">动画名称</param>
    public void Play(string _collectionName, string _clipNames)
    {
        if(animator != null)
        {
            tk2dSpriteAnimation animation = Resources.Load<tk2dSpriteAnimation>("SpriteAnimation/" + _collectionName);
            // A missing library hides the animator object instead of playing.
            if (animation != null)
            {
                animator.gameObject.SetActive(true);
                animator.Library = animation;
                animator.Play(_clipNames);
            }
            else
            {
                animator.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 为角色添加武器
    /// </summary>
    /// <param name="_equipName"></param>
    public void SetWeapon(EquipItemInfo _equipName)
    {
        // Only sword-type items set a weapon; null or any other type clears it. This only stores
        // the name, so it takes effect at the next sprite change.
        if(_equipName != null && _equipName.itemSubType == ItemSubType.Sword)
        {
			weaponName = _equipName.equipSpriteName;
        }
        else
        {
            weaponName = "";
        }
    }

    void SpriteChange(tk2dSpriteCollectionData _collectionData, int spriteId)
    {
        EquipWeapon(weaponName);
    }

    public void EquipWeapon(string _name)
    {
        // An empty name hides an existing overlay but keeps it for reuse.
        if(string.IsNullOrEmpty(_name))
        {
            if(weaponTexture != null)
            {
                weaponTexture.gameObject.SetActive(false);
            }
            return;
        }
        if(weaponTexture == null)
        {
            GameObject go = new GameObject();
            go.name = "weapon";
            weaponTexture = go.AddComponent<UICollectionTexture>();
            weaponTexture.collection = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("Weapon");
            // The overlay is drawn one depth above the body and parented to it, so it moves with
            // the body.
            weaponTexture.depth = collectionTexture.depth + 1;
            Utils.SetTransParent(weaponTexture.gameObject, collectionTexture.transform);
        }
        tk2dSpriteDefinition spriteDefinition = collectionTexture.collection.GetSpriteDefinitionById(collectionTexture.spriteId);
        // Weapon frames are named after body frames. Weapon "sword" on body frame "run_03" looks
        // up "sword_run_03". If no such frame exists, the overlay is hidden.
        string weaponSpriteName = _name + "_" + spriteDefinition.name;
        int weaponSpriteId = weaponTexture.collection.GetSpriteIdByName(weaponSpriteName);
        tk2dSpriteDefinition weaponSpriteDefinition = weaponTexture.collection.GetSpriteDefinition(weaponSpriteName);
        if(weaponSpriteDefinition != null)
        {
            weaponTexture.gameObject.SetActive(true);
            weaponTexture.spriteId = weaponSpriteId;
			Bounds spriteDefinitionBounds = spriteDefinition.GetUntrimmedBounds();
			Bounds weaponSpriteDefinitionBounds = weaponSpriteDefinition.GetUntrimmedBounds();
			// Fits the weapon bounds to the body bounds, then corrects for each definition's
			// scale. A 100x80 body over a 50x40 weapon gives 2x2. A weapon scale of 1 against a
			// body scale of 2 then halves each axis, giving 1x1.
			Vector3 scale = new Vector3(spriteDefinitionBounds.size.x / weaponSpriteDefinitionBounds.size.x, spriteDefinitionBounds.size.y / weaponSpriteDefinitionBounds.size.y, 1.0f);
			scale.x *= (weaponSpriteDefinition.scale.x / spriteDefinition.scale.x);
			scale.y *= (weaponSpriteDefinition.scale.y / spriteDefinition.scale.y);
			weaponTexture.scale = scale;
			// Each offset is the first untrimmed-bounds entry divided by that definition's scale.
			// The difference times 20 becomes the local position: a body at (0.5, 1) and a weapon
			// at (0.2, 1) give (6, 0, 0).
			Vector3 defaultPosition = new Vector3(weaponSpriteDefinition.untrimmedBoundsData[0].x / weaponSpriteDefinition.scale.x, weaponSpriteDefinition.untrimmedBoundsData[0].y / weaponSpriteDefinition.scale.y);
			Vector3 position = new Vector3(spriteDefinition.untrimmedBoundsData[0].x / spriteDefinition.scale.x, spriteDefinition.untrimmedBoundsData[0].y / spriteDefinition.scale.y);
			weaponTexture.transform.localPosition = (position - defaultPosition) * 20;
        }
        else
        {
            weaponTexture.gameObject.SetActive(false);
        }
    }
}
