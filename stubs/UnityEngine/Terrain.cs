// Stand-in for Unity's terrain types (the Unity engine is not available here): they hold the data a test fills.
using System.Linq;

namespace UnityEngine
{
    public sealed class SplatPrototype
    {
        public Texture2D texture;
    }

    /// <summary>Heights and alphamaps ([y, x, layer] weights) that a test fills.</summary>
    public sealed class TerrainData : Object
    {
        public Vector3 size;
        public SplatPrototype[] splatPrototypes = new SplatPrototype[0];
        float[,,] alphamaps = new float[0, 0, 0];
        float[,] heights = new float[0, 0];

        /// <summary>Setting it clears the alphamaps to one layer a splat prototype.</summary>
        public int alphamapResolution
        {
            get { return alphamaps.GetLength(0); }
            set { alphamaps = new float[value, value, splatPrototypes.Length]; }
        }

        public int alphamapWidth { get { return alphamapResolution; } }
        public int alphamapHeight { get { return alphamapResolution; } }

        public int heightmapResolution
        {
            get { return heights.GetLength(0); }
            set { heights = new float[value, value]; }
        }

        /// <summary>Heights are [y, x], 0 to 1 of size.y.</summary>
        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int j = 0; j < values.GetLength(0); j++)
                for (int i = 0; i < values.GetLength(1); i++)
                    heights[yBase + j, xBase + i] = values[j, i];
        }

        /// <summary>Slope in degrees at a point given 0 to 1 across the terrain, from the heights beside the nearest sample.</summary>
        public float GetSteepness(float x, float y)
        {
            int r = heightmapResolution;
            if (r < 2) return 0f;
            int i = Mathf.RoundToInt(Mathf.Clamp01(x) * (r - 1)), j = Mathf.RoundToInt(Mathf.Clamp01(y) * (r - 1));
            int i0 = Mathf.Max(i - 1, 0), i1 = Mathf.Min(i + 1, r - 1), j0 = Mathf.Max(j - 1, 0), j1 = Mathf.Min(j + 1, r - 1);
            float dx = (heights[j, i1] - heights[j, i0]) * size.y * (r - 1) / ((i1 - i0) * size.x);
            float dz = (heights[j1, i] - heights[j0, i]) * size.y * (r - 1) / ((j1 - j0) * size.z);
            return Mathf.Atan(Mathf.Sqrt(dx * dx + dz * dz)) * Mathf.Rad2Deg;
        }

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            var map = new float[height, width, alphamaps.GetLength(2)];
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    for (int l = 0; l < map.GetLength(2); l++)
                        map[j, i, l] = alphamaps[y + j, x + i, l];
            return map;
        }

        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            for (int j = 0; j < map.GetLength(0); j++)
                for (int i = 0; i < map.GetLength(1); i++)
                    for (int l = 0; l < map.GetLength(2); l++)
                        alphamaps[y + j, x + i, l] = map[j, i, l];
        }
    }

    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData;

        /// <summary>The first enabled Terrain on an active object.</summary>
        public static Terrain activeTerrain
        {
            get { return FindObjectsOfType<Terrain>().FirstOrDefault(t => t.isActiveAndEnabled); }
        }
    }
}
