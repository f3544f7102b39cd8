/*
 * Canvas wrapper for a LightningBoltPrefabScript on the same GameObject. It exposes the bolt's
 * source and destination and maps render order onto the bolt's sorting order. The script is
 * fetched in Awake, so these members work only after Awake has run.
 */
using UnityEngine;
using DigitalRuby.ThunderAndLightning;


public class LightningBolt : CanvasBase
{
    
    LightningBoltPrefabScript lightningBolt;    
    protected override void Awake()
    {
        base.Awake();
        lightningBolt = gameObject.GetComponent<LightningBoltPrefabScript>();
    }   
   
  
    public GameObject Source
    {
        get {return lightningBolt.Source;}
        set {lightningBolt.Source = value;}
    }
    public GameObject Destination
    {
        get { return lightningBolt.Destination; }
        set { lightningBolt.Destination = value; }
    }
   
    public override void RenderOrder(int _order)
    {
        lightningBolt.SetSortingOrder(_order);
    }   
}
