/*
 * Gives every placed block its grid, cell coordinates and hit points. When damage takes the hit
 * points to zero or below, the block may drop into the inventory and is then removed from its
 * grid. Objects tagged as bullets damage the block on contact and are destroyed.
 */
using UnityEngine;

public class BlockComponent : MonoBehaviour
{
    public VoxelGrid parentGrid;
    public Vector3Int vxCoords;

    public float hp;
    

    /// <summary>
    /// Damage this block deals when it attacks; BCGun copies it into each bullet it fires.
    /// </summary>
    public float damageAmount = 1;

    /// <summary>
    /// Returns true when this hit destroys the block.
    /// </summary>
    public bool ApplyDamage(float damage)
    {
        hp -= damage;
        if (hp <= 0)
        {
            //destroyed
            Inventory.AttemptGrabDestroyedItem(parentGrid.GetVoxelAt(vxCoords).type);
            parentGrid.RemoveBlock(vxCoords);
            AudioManager.Instance.PlaySound("BlockDestroyed", parentGrid.transform);
            return true;
        }
        return false;
    }



    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "Bullet")
        {
            Bullet b = collision.gameObject.GetComponent<Bullet>();

            if (b != null)
            {
                ApplyDamage(b.damageAmount);
            }

            // Any object tagged Bullet is destroyed on contact, even one with no Bullet component
            // and so no damage.
            Destroy(collision.gameObject);
        }
    }
}
