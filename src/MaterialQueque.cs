/*
 * Gathers the distinct shared materials of all active mesh and skinned mesh renderers, sorted by
 * their current render queue, and can then rewrite those queues in that order. Set only works on
 * what the last Load collected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MaterialQueque : MonoBehaviour
{
    [Serializable]
    public class qMaterial
    {
        public Material material;
        public int queque;
    }

    public List<qMaterial> List;

    public void Load()
    {
        List.Clear();

        //все меши находим
        List<Material> mtrlsTmp = new List<Material>();
        var meshes = FindObjectsOfType<MeshRenderer>();
        var skinnedMeshes = FindObjectsOfType<SkinnedMeshRenderer>();
      
        foreach (MeshRenderer r in meshes)
        {
            mtrlsTmp.AddRange(r.sharedMaterials);
        }
        foreach (SkinnedMeshRenderer r in skinnedMeshes)
        {
            mtrlsTmp.AddRange(r.sharedMaterials);
        }
        Utils.RemoveDuplicates(ref mtrlsTmp);
        
        foreach (Material m in mtrlsTmp)
        {
            qMaterial qm = new qMaterial();
            qm.material = m;
            qm.queque = m.renderQueue;
            List.Add(qm);
        }
        List.Sort((x, y) => x.queque.CompareTo(y.queque));
    }
    
    public void Set()
    { 
        for (int i = 0; i < List.Count; i++)
        {
            // Rebases each queue onto its shader's default plus the list position, so three
            // materials whose shader uses 2000 become 2000, 2001 and 2002.
            List[i].material.renderQueue = List[i].material.shader.renderQueue + i;
        }
    }
}
