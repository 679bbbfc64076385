using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float timeToLive = 2;
    public float speed = 5;
    public float damageAmount;

    public float aerodynamics = 1;

    private Vector3 lastPosition;

    private bool firstRun = true;

    // Start is called before the first frame update
    void Start()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb == null)
        {
            rb = gameObject.AddComponent<Rigidbody>();
        }
        // Velocity is set only once and gravity is off, so the bullet flies straight until it hits
        // something or timeToLive runs out.
        rb.useGravity = false;

        rb.linearVelocity = transform.forward * speed;
    }

    // Update is called once per frame
    void Update()
    {
        timeToLive -= Time.deltaTime;
        if (timeToLive <= 0)
        {
            Destroy(gameObject);
        }
    }
    void FixedUpdate()
    {
    }

    private void OnCollisionEnter(Collision collision)
    {
        var carBlock = collision.collider.gameObject.GetComponent<BlockComponent>();
        if (carBlock == null)
        {
            // The collider that was hit may belong to a child of the block, so search upward. The
            // bullet is destroyed on any collision, whether it did damage or not.
            carBlock = collision.collider.gameObject.GetComponentInParent<BlockComponent>();
        }
        // A block hit on its own collider by a Bullet-tagged bullet takes the damage in its own
        // OnCollisionEnter, so it is not applied twice.
        if (carBlock != null && (carBlock.gameObject != collision.collider.gameObject || tag != "Bullet"))
        {
            carBlock.ApplyDamage(damageAmount);
        }
        Destroy(gameObject);
    }
}
