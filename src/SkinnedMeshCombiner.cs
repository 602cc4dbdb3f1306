/*
 * Merges every child SkinnedMeshRenderer into one skinned mesh on this object, using a single
 * material whose texture is an atlas of their main textures. Start first gathers each part's
 * bones, bone weights, texture and mesh, then destroys that part's object. It then combines the
 * meshes, packs the atlas, moves each part's UVs into its rect and builds bind poses for the
 * joined bone list. The bone list, the weights and the UV remap all rely on the parts being
 * handled in the same order throughout.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinnedMeshCombiner : MonoBehaviour
{

    void Start()
    {
        SkinnedMeshRenderer[] smr = GetComponentsInChildren<SkinnedMeshRenderer>();
        List<Transform> bones = new List<Transform>();
        List<BoneWeight> weights = new List<BoneWeight>();
        List<CombineInstance> combineInstances = new List<CombineInstance>();

        List<Texture2D> textures = new List<Texture2D>();

        //# of total submeshes
        int subs = 0;
        foreach (SkinnedMeshRenderer part in smr)
            subs += part.sharedMesh.subMeshCount;

        //hold the vertex count of each combined mesh
        int[] vertCounts = new int[subs];

        int boneOffset = 0;
        for (int i = 0; i < smr.Length; i++)
        {
            SkinnedMeshRenderer s = smr[i];

            BoneWeight[] meshWeights = s.sharedMesh.boneWeights;
            //Modifed the meshes boneweights to point to the correct bone in
            //the new skeletion.
            foreach (BoneWeight bw in meshWeights)
            {
                BoneWeight b = bw;
                // Indices are shifted past the bones of earlier parts: if the first part has 20
                // bones, index 3 in the second part becomes 23.
                b.boneIndex0 += boneOffset;
                b.boneIndex1 += boneOffset;
                b.boneIndex2 += boneOffset;
                b.boneIndex3 += boneOffset;

                weights.Add(b);

            }
            boneOffset += s.bones.Length;

            Transform[] boneTransforms = s.bones;
            foreach (Transform boneTransform in boneTransforms)
            {
                bones.Add(boneTransform);
            }

            if (s.material.mainTexture != null)
            {
                textures.Add(s.GetComponent<Renderer>().material.mainTexture as Texture2D);
            }
            else
            {
                // Each mesh takes one rect, so an untextured one packs plain white.
                textures.Add(Texture2D.whiteTexture);
            }

            CombineInstance ci = new CombineInstance();
            ci.mesh = s.sharedMesh;
            // Counted per part, in the order the meshes are combined, so the UV loop below can
            // tell where each part's vertices end.
            vertCounts[i] = ci.mesh.vertexCount;
            // Parts are combined in this object's space, the space the bind poses below start from.
            ci.transform = transform.worldToLocalMatrix * s.transform.localToWorldMatrix;
            combineInstances.Add(ci);


            Destroy(s.gameObject);
        }

        List<Matrix4x4> bindPoses = new List<Matrix4x4>();
        for (int i = 0; i < bones.Count; i++)
        {
            // Maps this object's space into each bone's current space, matching the space the
            // combine transform above places the parts in.
            bindPoses.Add(bones[i].worldToLocalMatrix *
                          transform.localToWorldMatrix);
        }

        SkinnedMeshRenderer r = gameObject.AddComponent<SkinnedMeshRenderer>();
        r.sharedMesh = new Mesh();
        r.sharedMesh.CombineMeshes(combineInstances.ToArray(), true, true);

        Texture2D skinnedMeshAtlas = new Texture2D(128, 128);

        // PackTextures grows the atlas as needed and returns one rect per texture, in input order
        // and in 0 to 1 UV units.
        Rect[] packingResult  = skinnedMeshAtlas.PackTextures(textures.ToArray(), 0);

        Vector2[] sourceUVs = r.sharedMesh.uv;
        Vector2[] atlasUVs = new Vector2[sourceUVs.Length];
        int j = 0;
        int vertOffset = 0;
        for (int i = 0; i < atlasUVs.Length; ++i)
        {
            // A part's UV is scaled into its rect: with xMin 0.5, xMax 1 and u 0.4, the atlas u is
            // 0.7.
            atlasUVs[i].x = Mathf.Lerp(packingResult[j].xMin, packingResult[j].xMax, sourceUVs[i].x);
            atlasUVs[i].y = Mathf.Lerp(packingResult[j].yMin, packingResult[j].yMax, sourceUVs[i].y);
            // Moves to the next rect after a part's last vertex: with parts of 100 and 50
            // vertices, vertices 0 to 99 use rect 0 and vertices 100 to 149 use rect 1.
            if (i + 1 >= vertCounts[j] + vertOffset)
            {
                vertOffset += vertCounts[j];
                j++;
            }
        }

        Material newMaterial = new Material(Shader.Find("Diffuse"));
        newMaterial.mainTexture = skinnedMeshAtlas;

        r.sharedMesh.uv = atlasUVs;
        r.sharedMaterial = newMaterial;
        r.bones = bones.ToArray();
        r.sharedMesh.boneWeights = weights.ToArray();
        r.sharedMesh.bindposes = bindPoses.ToArray();
        r.sharedMesh.RecalculateBounds();

    }
}
