/*
 * Buys the next rod when clicked. At the last rod index it does nothing. If money is below the
 * next rod's price it shows a refusal in storeText; otherwise it advances currentRodIndex,
 * subtracts the price through AddMoney and returns to Walking, after which StoreScript hides the
 * store menu.
 */
using UnityEngine;
using TMPro;

public class StoreBuyButton : MonoBehaviour
{
    public GameObject fishingController;
    private int currentMoney;

    public GameObject storeText;
    
    private void OnMouseDown()
    {
        if(fishingController.GetComponent<FishingController>().currentRodIndex == fishingController.GetComponent<FishingController>().data.rods.Count - 1) {
            return;
        }
        Rod nextRod = fishingController.GetComponent<FishingController>().data.rods[fishingController.GetComponent<FishingController>().currentRodIndex + 1];
        if(fishingController.GetComponent<FishingController>().money < nextRod.price) {
            storeText.GetComponent<TextMeshPro>().text = "Hey, you're too poor for that man! Go stimulate the economy some more, then we'll talk.";
        } else {
            // nextRod was read before the index moves, so the price charged is that of the rod
            // just bought.
            fishingController.GetComponent<FishingController>().currentRodIndex  = fishingController.GetComponent<FishingController>().currentRodIndex + 1;
            fishingController.GetComponent<FishingController>().AddMoney(-nextRod.price);
            fishingController.GetComponent<FishingController>().SetState(State.Walking);
        }
        
    }
}
