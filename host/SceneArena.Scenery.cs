using UnitySampleAssets.Utility;
using UnityEngine;

namespace GameHostProgram
{
    public static partial class Scenes
    {
        /// <summary>
        /// The arenas' scenery: a flickering lamp facing the camera, a spinning fan, a spotlight that
        /// follows the camera, and a pillar with its beam that turn transparent while in front of
        /// the camera (CameraManager.CheckObstruction).
        /// </summary>
        static partial void BuildArenaScenery()
        {
            Build.Add<FlickerLight>("Lamp", null).gameObject.AddComponent<Light>();
            Spin fan = Build.Add<Spin>("CeilingFan", null);
            fan.direction = Vector3.up;
            fan.speed = 2f;
            Build.Add<FollowTarget>("Spotlight", null).target = Camera.main.transform;

            Material normal = new Material(Shader.Find("Diffuse"));
            Material transparent = new Material(Shader.Find("Transparent/Diffuse"));
            foreach (string part in new[] { "Pillar", "Beam" })
            {
                GameObject go = Build.Node(part, null);
                // Between the fight camera (about z -4, looking +z) and the fighters (z 0).
                go.transform.position = new Vector3(part == "Pillar" ? 0f : 0.8f, 1.5f, -2.5f);
                go.AddComponent<BoxCollider>();
                go.AddComponent<MeshRenderer>().sharedMaterial = normal;
                MaterialHolder holder = go.AddComponent<MaterialHolder>();
                holder.normal = normal;
                holder.transparent = transparent;
            }
        }
    }
}
