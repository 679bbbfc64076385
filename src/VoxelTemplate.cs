/*
 * Places a stored list of blocks onto a grid relative to a centre cell. The list is parsed from
 * templateString in the same "x,y,z,type,variant" format that TemplateManager uses, and only when
 * no positions are set yet.
 */
using UnityEngine;

public class VoxelTemplate : MonoBehaviour
{
    public Vector3Int[] placePositions;
    public Vector2Int[] placeBlock;
    public string templateString;

    public void ApplyTemplate(VoxelGrid grid, Vector3Int center)
    {
        // Positions set in the inspector win over the string, which is parsed only when the array
        // is null or empty.
        if (placePositions == null || placePositions.Length == 0)
        {
            ReadTemplate();
        }
        for (int i = 0; i < placePositions.Length; i++)
        {
            // placeBlock holds (type, variant) pairs and must be at least as long as
            // placePositions.
            grid.PlaceBlock(placeBlock[i].x, placeBlock[i].y, placePositions[i] + center);
        }
    }

    public void ReadTemplate()
    {
        string[] blocksData = templateString.Split(':');
        placePositions = new Vector3Int[blocksData.Length];
        placeBlock = new Vector2Int[blocksData.Length];

        int index = 0;
        foreach(string line in blocksData)
        {
            // Each entry needs five comma-separated integers.
            string[] bd = line.Split(',');
            placePositions[index] = new Vector3Int(int.Parse(bd[0]), int.Parse(bd[1]), int.Parse(bd[2]));
            placeBlock[index] = new Vector2Int(int.Parse(bd[3]), int.Parse(bd[4]));
            index++;
        }
    }
}
