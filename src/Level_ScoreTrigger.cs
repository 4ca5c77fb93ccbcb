/*
 * Adds one point and plays the score sound each time a collider tagged Player leaves this trigger,
 * but only in the play state.
 */
using UnityEngine;

public class Level_ScoreTrigger : MonoBehaviour {

    // METHODS
    void OnTriggerExit(Collider other)
    {
        if (Manager_Game.Instance.CurrentState != Manager_Game.GameStates.PLAY)
            return;

        if(other.CompareTag("Player"))
        {
            Manager_Game.Instance.ingameHUD.AddCurrentScore(1);
            Audio_FXPlayer.Instance.PlayScorePoint();
        }
    }
}
