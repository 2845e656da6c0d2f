/*
 * Clicking this object returns the FishingController to the Walking state.
 */
using UnityEngine;

public class ExitButton : MonoBehaviour
{
    public GameObject fishingController;
    public GameObject description;
    
    private void OnMouseDown()
    {
        fishingController.GetComponent<FishingController>().SetState(State.Walking);
    }
}
