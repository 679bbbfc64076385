using UnityEngine;

public class CanFlip : MonoBehaviour
{
    [SerializeField] GameObject flipPanel;
    [SerializeField] private VoxelCarController carController;
    // Start is called before the first frame update
    void Start()
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        carController = player.GetComponent<VoxelCarController>();
    }

    // Update is called once per frame
    void Update()
    {
        // The panel only follows CanDoFlip once a controller has been found on the Player.
        if (carController)
        {
            flipPanel.SetActive(carController.CanDoFlip);
        }

    }
}
