using System.Collections.Generic;
using UnityEngine;

public class CarManager : MonoBehaviour
{
    // Start is called before the first frame update
    [SerializeField] Transform PlayerStart;

    [SerializeField] List<Transform> AIStarts;

    [SerializeField] GameObject PlayerCarPrefab;
    [SerializeField] GameObject AICarPrefab;
    void Start()
    {
        var g = Instantiate(PlayerCarPrefab, PlayerStart.position, PlayerStart.rotation);
        var playerCar = g.GetComponent<VoxelGrid>();

        // Each car's design string goes into the static TemplateManager.recordedPlayerString just
        // before its own LoadFromPlayerCar call, so the value is overwritten for every car.
        playerCar.templateIndex = -1;
        TemplateManager.recordedPlayerString = LevelInfo.PlayerCar;

        playerCar.LoadFromPlayerCar();

        ////Build a copy of the list so we can remove from it as we go
        List<Transform> tempList = new List<Transform>(AIStarts);
        //For the AI cars
        foreach (string s in LevelInfo.AICars)
        {
           
            if(tempList.Count == 0)
            {
                break;
            }
            ///Pick a random starting point
            int startIndex = Random.Range(0, tempList.Count);
            var startPos = tempList[startIndex];
            tempList.RemoveAt(startIndex);
           

            g = Instantiate(AICarPrefab, startPos.position, startPos.rotation);
            var aiCar = g.GetComponent<VoxelGrid>();

            aiCar.templateIndex = -1;
            TemplateManager.recordedPlayerString = s;

            aiCar.LoadFromPlayerCar();
        }

    }
}
