// Stand-in for the Unity engine (UnityEngine): Renderer and its kinds; they draw nothing and keep their materials and sorting.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        // The materials that belong to this renderer alone, made the first time .material is asked for.
        bool m_Instanced;

        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public int sortingOrder { get; set; }
        [field: SerializeField] public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                Material[] m = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
                m[0] = value;
                m_Materials = m;
            }
        }

        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; } }

        public Material material
        {
            get
            {
                Instance();
                return sharedMaterial;
            }
            set { sharedMaterial = value; m_Instanced = true; }
        }

        public Material[] materials
        {
            get { Instance(); return sharedMaterials; }
            set { sharedMaterials = value; m_Instanced = true; }
        }

        void Instance()
        {
            // Once this flag is set it is never cleared, so a material assigned later through
            // sharedMaterial or the material setter is handed back by .material itself rather than
            // copied; Unity clones a shared material again when .material is read.
            if (m_Instanced) return;
            m_Instanced = true;
            Material[] own = new Material[m_Materials.Length];
            for (int i = 0; i < own.Length; i++)
                if (m_Materials[i] != null) own[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
            m_Materials = own;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }
}
