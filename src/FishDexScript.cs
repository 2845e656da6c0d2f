/*
 * Clicking opens the FishDex and writes its header text, but only from Walking, Start, CanFish or
 * CanShop.
 */
using UnityEngine;
using TMPro;

public class FishDexScript : MonoBehaviour
{
    public GameObject fishingController;

    public GameObject fishDexText;

    private void OnMouseDown ()
    {
        State currentState = fishingController.GetComponent<FishingController>().state;
        if(currentState == State.Walking || currentState == State.Start || currentState == State.CanFish || currentState == State.CanShop) {
             // The controller's FishDex branch then shows the menu and fills its slots every
             // frame.
             fishingController.GetComponent<FishingController>().SetState(State.FishDex);
             fishDexText.GetComponent<TextMeshPro>().text = "This is the FishDex, where you display your fish after you murder them";
        } 
    }
}
