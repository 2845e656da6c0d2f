/*
 * Shows the store menu only while FishingController is in InShop, rechecking every frame, and
 * leaves to Walking on Escape. Clicking the store object from Walking or Start enters InShop,
 * picks a random greeting from storeKeeperDialogue, which must hold at least one line, and fills
 * the next-rod panel, or shows a secret offer once the last rod is owned.
 */
using UnityEngine;
using TMPro;

public class StoreScript : MonoBehaviour
{
    public GameObject fishingController;

    public GameObject storeMenu;
    public GameObject storeText;

    public GameObject nextRodText;

    public GameObject nextRodCost;

    public string[] storeKeeperDialogue;

    /// <summary>
    /// Copy of the controller state from the last Update; OnMouseDown reads it.
    /// </summary>
    State state;

    void Update()
    {
        // Hiding the menu and then showing it again keeps it off in every state except InShop
        // without tracking transitions.
        storeMenu.SetActive(false);
        state = fishingController.GetComponent<FishingController>().state;
        if(state == State.InShop) {
            storeMenu.SetActive(true);
        }
        if(state == State.InShop && Input.GetKeyDown("escape")) {
            fishingController.GetComponent<FishingController>().SetState(State.Walking);
        }


    }

    public void ActivateShop () {
        storeText.GetComponent<TextMeshPro>().text = storeKeeperDialogue[Random.Range(0, storeKeeperDialogue.Length)];
        // Reads rods[currentRodIndex + 1], so callers must make sure a next rod exists, as
        // OnMouseDown does.
        Rod nextRod = fishingController.GetComponent<FishingController>().data.rods[fishingController.GetComponent<FishingController>().currentRodIndex + 1];

        nextRodText.GetComponent<TextMeshPro>().text = nextRod.name;
        nextRodCost.GetComponent<TextMeshPro>().text = "Cost: " + nextRod.price.ToString();
    }
    private void OnMouseDown()
    {
        if(state == State.Walking || state == State.Start) {
            fishingController.GetComponent<FishingController>().SetState(State.InShop);
            storeText.GetComponent<TextMeshPro>().text = storeKeeperDialogue[Random.Range(0, storeKeeperDialogue.Length)];

            // With three rods, index 2 is the last, so the secret text replaces the rod offer.
            if(fishingController.GetComponent<FishingController>().currentRodIndex == fishingController.GetComponent<FishingController>().data.rods.Count - 1) {
                nextRodText.GetComponent<TextMeshPro>().text = "Hey, I've got a special secret I'm going to share to you, since you've caught so many fish!";
                nextRodCost.GetComponent<TextMeshPro>().text = "Cost: 1000";
            } else {
                ActivateShop();
            }
        }
       
    }
}
