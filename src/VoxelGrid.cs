/*
 * Stores a cubic grid of voxels and builds, damages and repairs a block structure on a Rigidbody.
 * A cell's type is -1 when empty, 0 for a sub-cell pointing to its main block, 1 for the body
 * block and higher for other types. Placing and removing go through the grid to the VoxelType
 * objects, which set cells and spawn prefabs, while the grid tracks mass and centre of mass.
 * Removing a block only flags a connectivity check, which Update runs once the next frame. A grid
 * whose centre cell no longer holds a body block then breaks apart a little each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using static UnityEngine.GraphicsBuffer;

public class VoxelGrid : MonoBehaviour
{
    /// <summary>
    /// Cell index of the grid's origin. Block positions and templates are measured from it.
    /// </summary>
    public Vector3Int center;

    private Voxel[,,] grid;

    public List<GameObject> wheels;
    public List<GameObject> leftWheels;
    public List<GameObject> rightWheels;

    public int width = 51;

    /// <summary>
    /// Goes false once the centre body block is lost, and from then on Update breaks the grid
    /// apart.
    /// </summary>
    public bool isFunctional = true;

    /// <summary>
    /// Total engine power. Vehicles start at 1, and each engine block adds its own power when
    /// placed.
    /// </summary>
    public float enginePower;
    public float forcePerPower = 1000;

    public List<BCGun> guns;

    public bool isVehicle;
    public int templateIndex;

    public Rigidbody rigidbody;

    /// <summary>
    /// Makes Start run only once, even when LoadFromPlayerCar calls it before Unity does.
    /// </summary>
    private bool init;

    /// <summary>
    /// Set by every RemoveBlock, so several removals in one frame lead to a single connectivity
    /// check.
    /// </summary>
    private bool queueBlockCheck;

    #region Basics

    public void Start()
    {
        if (init) return;

        // Every cell gets its own Voxel object, since the grid changes cells in place through
        // GetVoxelAt.
        grid = new Voxel[width, width, width];
        // With width 51 the centre is (25,25,25), the middle cell.
        center = new Vector3Int(width / 2, width / 2, width / 2);


        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < width; y++)
            {
                for (int z = 0; z < width; z++)
                {
                    grid[x, y, z] = new Voxel();
                }
            }
        }

        if (rigidbody == null)
        {
            rigidbody = GetComponent<Rigidbody>();
        }

        if (rigidbody == null)
        {
            rigidbody = gameObject.AddComponent<Rigidbody>();
        }

        // The centre of mass is kept by hand through AddMass and RemoveMass, so Unity must not
        // recompute it.
        rigidbody.automaticCenterOfMass = false;

        if (isVehicle)
        {
            wheels = new();
            leftWheels = new();
            rightWheels = new();
            guns = new();
            enginePower = 1;
        }
        // A negative templateIndex skips loading a template.
        if (templateIndex >= 0)
        {
            TemplateManager.ApplyTemplateIndexToGrid(templateIndex, this, center);
        }

        
        SetupWheels();
        init = true;
    }

    public void Update()
    {
        if (isVehicle)
        {
            VoxelCarController vc = GetComponent<VoxelCarController>();
            // Force has a floor of 500 and top speed takes the larger of two limits. With mass 50
            // and enginePower 2, top speed is max(20, 500) = 500.
            vc.motorForce = Mathf.Max(500, vc.forcePerMass * rigidbody.mass * enginePower);
            vc.maxSpeed = Mathf.Max(10 * enginePower, 25000f / rigidbody.mass);
        }

        if (queueBlockCheck)
        {
            // The flag is cleared before the check. Blocks that the check destroys call
            // RemoveBlock and set it again, so one more check runs the next frame.
            queueBlockCheck = false;
            CheckGridIntegrity();
            
        }

        if (!isFunctional)
        {
            DisintegrateGrid();
        }
    }

    public void CheckGridIntegrity()
    {
        // The centre cell must hold the body block (type 1) for the grid to stay functional.
        if (GetVoxelAt(center).type != 1 && isFunctional)
        {
            //Vehicle isn't functional anymore...
            Debug.Log(gameObject.name + " destroyed");
            isFunctional = false;
        }


        // Flood fill from the centre through the six face neighbours. Sub-cells (type 0) connect
        // like other blocks. Cells are marked when dequeued, and the index checks keep neighbours
        // inside 0..width-1.
        bool[,,] checkedTable = new bool[width, width, width];
        List<Vector3Int> queue = new();

        queue.Add(center);

        while (queue.Count > 0)
        {
            Vector3Int current = queue[0];
            queue.RemoveAt(0);

            checkedTable[current.x, current.y, current.z] = true;


            if (current.x > 0 && GetVoxelAt(current + Vector3Int.left).type > -1 && !checkedTable[current.x - 1, current.y, current.z])
            {
                queue.Add(current + Vector3Int.left);
            }
            if (current.x < width - 1 && GetVoxelAt(current + Vector3Int.right).type > -1 && !checkedTable[current.x + 1, current.y, current.z])
            {
                queue.Add(current + Vector3Int.right);
            }

            if (current.y > 0 && GetVoxelAt(current + Vector3Int.down).type > -1 && !checkedTable[current.x, current.y - 1, current.z])
            {
                queue.Add(current + Vector3Int.down);
            }
            if (current.y < width - 1 && GetVoxelAt(current + Vector3Int.up).type > -1 && !checkedTable[current.x, current.y + 1, current.z])
            {
                queue.Add(current + Vector3Int.up);
            }

            if (current.z > 0 && GetVoxelAt(current + Vector3Int.back).type > -1 && !checkedTable[current.x, current.y, current.z - 1])
            {
                queue.Add(current + Vector3Int.back);
            }
            if (current.z < width - 1 && GetVoxelAt(current + Vector3Int.forward).type > -1 && !checkedTable[current.x, current.y, current.z + 1])
            {
                queue.Add(current + Vector3Int.forward);
            }
        }

        //Delete disconnected blocks
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < width; y++)
            {
                for (int z = 0; z < width; z++)
                {
                    if (checkedTable[x, y, z] == false)
                    {
                        if (grid[x, y, z].type > -1)
                        { 
                            // A disconnected sub-cell is sent to its main block, and 999 damage
                            // destroys that block through the normal path, with inventory pickup
                            // and sound.
                            GetVoxelAt(GetParentBlock(new Vector3Int(x,y,z))).gameObject.GetComponent<BlockComponent>().ApplyDamage(999);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each call takes damage × deltaTime from every block whose type is above 0, so at the default
    /// 20 per second a block with 10 hp lasts about half a second. Once no such block remains, the
    /// grid object itself is destroyed.
    /// </summary>
    public void DisintegrateGrid(float damage=20)
    {
        bool hasNonAirBlock = false;
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < width; y++)
            {
                for (int z = 0; z < width; z++)
                {
                    if (grid[x, y, z].type > 0)
                    {
                        grid[x, y, z].gameObject.GetComponent<BlockComponent>().ApplyDamage(damage * Time.deltaTime);
                        hasNonAirBlock = true;
                    }
                }
            }
        }
        if (!hasNonAirBlock)
        {
            Destroy(gameObject);
        }
    }


    #endregion

    public void LoadFromPlayerCar()
    {
        // Clearing the index stops Start loading a stored template, so only the recorded player
        // string fills the grid. Start does nothing if the grid is already set up.
        templateIndex = -1;
        Start();
        TemplateManager.ApplyTemplateStringToGrid(TemplateManager.recordedPlayerString, this, center);
        SetupWheels();
    }

    #region VehicleFunctions
    /// <summary>
    /// Sorts the vehicle's wheels into left and right lists and passes them to the car controller.
    /// </summary>
    public void SetupWheels()
    {
        leftWheels = new();
        rightWheels = new();
        foreach (GameObject w in wheels)
        { 
            SphereCollider wc = w.GetComponentInChildren<SphereCollider>();
            if (wc) {
                // Each call scales the wheel's sphere collider to three quarters of its current
                // radius.
                wc.radius *= 0.75f;
            }
            if (w.transform.localPosition.x < 0)
            {
                leftWheels.Add(w);
            }
            // A wheel at x = 0 goes on the right.
            if (w.transform.localPosition.x >= 0)
            {
                rightWheels.Add (w);
            }

            // Order from front to back
            for (int i = 0; i < leftWheels.Count - 1; i++)
            {
                for (int j = i+1; j < leftWheels.Count; j++)
                {
                    // Swapping whenever an earlier entry has the smaller z leaves each list in
                    // falling z order, so index 0 is the frontmost wheel.
                    if (leftWheels[i].transform.localPosition.z < leftWheels[j].transform.localPosition.z)
                    {
                        GameObject temp = leftWheels[i];
                        leftWheels[i] = leftWheels[j];
                        leftWheels[j] = temp;
                    }
                }
            }
            // Order from front to back
            for (int i = 0; i < rightWheels.Count - 1; i++)
            {
                for (int j = i + 1; j < rightWheels.Count; j++)
                {
                    if (rightWheels[i].transform.localPosition.z < rightWheels[j].transform.localPosition.z)
                    {
                        GameObject temp = rightWheels[i];
                        rightWheels[i] = rightWheels[j];
                        rightWheels[j] = temp;
                    }
                }
            }
        }

        VoxelCarController vcc = gameObject.GetComponent<VoxelCarController>();
        if (vcc)
        {
            vcc.AddWheelColliders(leftWheels, rightWheels);
        }
    }
    /// <summary>
    /// Repairs the grid. Body blocks keep their objects and get full hit points back. Every other
    /// block is removed and placed again, which restores hit points and redoes mass and engine and
    /// gun registration.
    /// </summary>
    public void ResetGrid()
    {
        gameObject.GetComponent<VoxelCarController>().ResetWheelColliders();
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < width; y++)
            {
                for (int z = 0; z < width; z++)
                {
                    // Sub-cells (type 0) are skipped, because re-placing their main block rebuilds
                    // them.
                    if (grid[x,y,z].type > 0)
                    {
                        if (grid[x,y,z].type == 1) // Body block
                        {
                            grid[x,y,z].gameObject.GetComponent<BlockComponent>().hp = VoxelManager.instance.voxelTypes[1].hitpoints;
                        }
                        else
                        {
                            // Type and variant are saved before removal resets the cell to empty.
                            Vector2Int blockData = new Vector2Int(grid[x, y, z].type, grid[x, y, z].variant);
                            RemoveBlock(new Vector3Int(x,y,z));
                            PlaceBlock(blockData.x, blockData.y, new Vector3Int(x,y,z));
                        }
                    }
                }
            }
        }
    }

    public void FireGuns()
    {
        foreach (BCGun g in guns)
        { 
            g.DoFire();
        }
    }

    #endregion

    #region GridFunctions

    public void AddMass(Vector3 point, float mass)
    {
        // Weighted average of positions: centre (0,0,0) with mass 10, plus mass 2 at (3,0,0),
        // gives (0.5,0,0) and mass 12.
        rigidbody.centerOfMass = (rigidbody.centerOfMass * rigidbody.mass + point * mass) / (mass + rigidbody.mass);
        rigidbody.mass += mass;
    }
    public void RemoveMass(Vector3 point, float mass)
    {
        // Subtracting the same mass at the same point undoes AddMass: (0.5·12 − 3·2) / 10 brings
        // the centre back to 0.
        AddMass(point, -mass);
    }


    public Voxel GetVoxelAt(Vector3Int pos)
    {
        // There is no bounds check; a position outside 0..width-1 throws IndexOutOfRangeException.
        return grid[pos.x, pos.y, pos.z];
    }

    public void PlaceBlock(int typeIndex, int variant, Vector3Int pos)
    {
        // The voxel type sets the cells and spawns the object. The grid then adds the mass at the
        // block's position relative to the centre.
        VoxelManager.instance.voxelTypes[typeIndex].PlaceBlock(variant, this, pos);
        AddMass(GetBlockPosition(pos), VoxelManager.instance.voxelTypes[typeIndex].mass);

        GameObject g = GetVoxelAt(pos).gameObject;
        if (g == null)
            return;

        // A block prefab without a BlockComponent gets one added, so every placed object can take
        // damage.
        BlockComponent bc = g.GetComponent<BlockComponent>();
        if (bc == null)
        {
            bc = g.AddComponent<BlockComponent>();
        }

        bc.parentGrid = this;
        bc.vxCoords = pos;
        bc.hp = VoxelManager.instance.voxelTypes[typeIndex].hitpoints;
    }
    public void SetBlock(int typeIndex, int variant, Vector3Int pos)
    {
        GetVoxelAt(pos).type = typeIndex;
        GetVoxelAt(pos).variant = variant;
    }
    public void SetSubobject(Vector3Int parent, Vector3Int pos)
    {
        SetBlock(0, 0, pos);
        GetVoxelAt(pos).parent = parent;
    }

    /// <summary>
    /// Any covered cell can be passed in, since it is first resolved to the main cell. A main block
    /// (type above 0) loses its mass and is removed by its own voxel type. Any other cell is just
    /// set empty.
    /// </summary>
    public void RemoveBlock(Vector3Int pos)
    {
        Vector3Int parentPos = GetParentBlock(pos);
        Voxel v = GetVoxelAt(parentPos);

        if (v.type > 0)
        {
            RemoveMass(GetBlockPosition(parentPos), VoxelManager.instance.voxelTypes[v.type].mass);
            VoxelManager.instance.voxelTypes[v.type].RemoveBlock(v.variant, this, parentPos);
        }
        else
        {
            SetBlock(-1, 0, parentPos);
        }
        queueBlockCheck = true;
    }

    public Vector3Int GetParentBlock(Vector3Int pos)
    {
        // Only sub-cells redirect, one level, to the stored main cell. Every other cell is its own
        // parent.
        if (GetVoxelAt(pos).type == 0)
        {
            return GetVoxelAt(pos).parent;
        }
        else
        {
            return pos;
        }
    }

    public Vector3 GetBlockPosition(Vector3Int pos)
    {
        // Cell (26,25,24) with centre (25,25,25) becomes (1,0,-1).
        return new Vector3(pos.x - center.x, pos.y - center.y, pos.z - center.z);
    }

    /// <summary>
    /// Turns an offset by a number of quarter turns about Y: (1,0,0) becomes (0,0,-1) with 1 turn,
    /// (-1,0,0) with 2 and (0,0,1) with 3. Any index outside 0..3 logs an error and returns the
    /// offset unchanged.
    /// </summary>
    public static Vector3Int ApplyBlockRotationToVector(Vector3Int vector, int rotation)
    {
        if (rotation == 0)
        {
            return vector;
        }

        if (rotation == 1)
        {
            return new Vector3Int(vector.z,vector.y,-vector.x);
        }

        if (rotation == 2)
        {
            return new Vector3Int(-vector.x,vector.y,-vector.z);
        }

        if (rotation == 3)
        {
            return new Vector3Int(-vector.z,vector.y,vector.x);
        }

        Debug.LogError("Invalid Rotation Index: " + rotation);
        return vector;
    }

    #endregion

    /// <summary>
    /// A reference type, so changes made through GetVoxelAt write straight into the grid.
    /// </summary>
    public class Voxel
    {
        public int type;
        public int variant;
        public Vector3Int parent; //Used if type == 0
        public GameObject gameObject;

        public Voxel(int type = -1)
        {
            this.type = type;
            variant = 0;
            parent = Vector3Int.zero;
            gameObject = null;
        }

        public Voxel(Vector3Int parent)
        {
            type = 0;
            variant = 0;
            this.parent = parent;
            gameObject = null;
        }
    }
}
