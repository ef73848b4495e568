/*
 * Puts the player marker under a map stage at start, using the saved stage IDs. If the saved
 * position trails the latest unlocked stage and the final stage, the marker is placed under the
 * stage before the latest. It is then moved under the latest stage and tweened in while the camera
 * follows, and the saved position becomes the latest ID. Otherwise the marker goes under the
 * latest unlocked stage directly.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class PlayerPosition : MonoBehaviour
{
    public GameObject Player;
    private MapCamera _mapCamera;
    private List<Stage> stages = new List<Stage>();
    // Start is called before the first frame update
    void Start()
    {
        _mapCamera = Camera.main.GetComponent<MapCamera>();
        stages = GetComponentsInChildren<Stage>().ToList();
        var playerPosStageID = DataManager.activeUser.latestPlayerPosStageID;
        var lastUnlockStageID = DataManager.activeUser.latestUnlockStageID;
        var finalStageID = DataManager.activeUser.finalStageID;
        if (playerPosStageID < lastUnlockStageID && playerPosStageID < finalStageID)
        {
            // FirstOrDefault gives null when no stage has the ID, and .gameObject then throws.
            var targetStage = stages.Select(x => x).Where(x => x.stageId == lastUnlockStageID - 1).FirstOrDefault().gameObject;
            Vector3 playerPos = Player.transform.localPosition;
            Player.transform.SetParent(targetStage.transform);
            Player.transform.localPosition = playerPos;

            targetStage = stages.Select(x => x).Where(x => x.stageId == lastUnlockStageID).FirstOrDefault().gameObject;
            playerPos = Player.transform.localPosition;
            Vector3 playerWorldPos = Player.transform.position;
            // SetParent keeps the world position, so the local position still reflects the old
            // place. The tween eases it back to playerPos, the offset it had under the previous
            // stage, starting after 2.2 s and running for 3 s.
            Player.transform.SetParent(targetStage.transform);

            Vector3 playerDest = new Vector3(targetStage.transform.position.x + 1.5f, targetStage.transform.position.y, transform.position.z);
            LeanTween.value(gameObject, val => Player.transform.localPosition = val, Player.transform.localPosition, playerPos, 3.0f).setDelay(2.2f).setEaseInBounce();
            // The camera moves from the marker's old world position to 1.5 units right of the
            // stage, at this object's z.
            LeanTween.value(gameObject, val => _mapCamera.SetPosition(val), playerWorldPos, playerDest, 3.0f).setDelay(2.2f);

            playerPosStageID = lastUnlockStageID;
            DataManager.activeUser.latestUnlockStageID = lastUnlockStageID;
            DataManager.activeUser.latestPlayerPosStageID = playerPosStageID;
        }
        else
        {
            var targetStage = stages.Select(x => x).Where(x => x.stageId == lastUnlockStageID).FirstOrDefault().gameObject;
            Vector3 playerPos = Player.transform.localPosition;
            Player.transform.SetParent(targetStage.transform);
            Player.transform.localPosition = playerPos;
        }
    }

    void Update()
    {

    }
}
