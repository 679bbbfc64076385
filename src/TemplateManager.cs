/*
 * Turns grids into text and back. A template is a list of entries joined by ':', each
 * "x,y,z,type,variant" with coordinates relative to the grid centre. Stored templates are picked
 * by index, and the static recordedPlayerString holds one template for later reloading.
 */
using UnityEngine;

public class TemplateManager : MonoBehaviour
{
    public static TemplateManager instance;
    public static string recordedPlayerString;

    public string[] templates;
    public void Awake()
    {
        instance = this;
    }
    public static void ApplyTemplateIndexToGrid(int index, VoxelGrid grid, Vector3Int center)
    {
        // Reads the instance set in Awake, so this needs a TemplateManager to have woken first.
        ApplyTemplateStringToGrid(instance.templates[index], grid, center);
    }
    public static void ApplyTemplateStringToGrid(string template, VoxelGrid grid, Vector3Int center)
    {
        // Every entry is parsed before any block is placed. An empty string splits into one empty
        // entry, which int.Parse rejects with a FormatException.
        string[] blocksData = template.Split(':');

        Vector3Int[] places = new Vector3Int[blocksData.Length];
        Vector2Int[] blocks = new Vector2Int[blocksData.Length];

        for (int i = 0; i < blocksData.Length; i++)
        {
            string[] bd = blocksData[i].Split(',');
            places[i] = new Vector3Int(int.Parse(bd[0]), int.Parse(bd[1]), int.Parse(bd[2]));
            blocks[i] = new Vector2Int(int.Parse(bd[3]), int.Parse(bd[4]));
        }
        for (int i = 0; i < places.Length; i++)
        {
            // Adding the centre turns relative offsets back into grid cells: offset (1,0,-1) with
            // centre (25,25,25) lands at (26,25,24).
            grid.PlaceBlock(blocks[i].x, blocks[i].y, (places[i] + center));
        }
    }

    public static string CreateTemplateFromGrid(VoxelGrid grid)
    {
        string finalString = "";

        // All three loops use width, so the grid is read as a cube, with x outermost and z
        // innermost.
        for (int x = 0; x < grid.width; x++)
        {
            for (int y = 0; y < grid.width; y++)
            {
                for (int z = 0; z < grid.width; z++)
                {
                    VoxelGrid.Voxel vx = grid.GetVoxelAt(new Vector3Int(x,y,z));
                    // Only cells holding a block's main object are written. Sub-cells (type 0) are
                    // rebuilt by the block's own placement. For example, a type 3, variant 1 block
                    // at (26,25,25) with centre (25,25,25) gives "1,0,0,3,1".
                    if (vx.type > 0)
                    {
                        if (!string.IsNullOrEmpty(finalString))
                        {
                            finalString += ":";
                        }

                        // type 0 never gets saved as a voxel, no need for a check
                        finalString += (x - grid.center.x).ToString() +
                            "," + (y - grid.center.y).ToString() +
                            "," + (z - grid.center.z).ToString() +
                            "," + vx.type.ToString() +
                            "," + vx.variant.ToString();
                    }
                }
            }
        }

        return finalString;
    }
}
