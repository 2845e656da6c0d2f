/*
 * Two page buttons share this script and are told apart by GameObject name. Each click moves the
 * controller's FishDex page by one, between 0 and the fish count divided by 4.
 */
using UnityEngine;

public class FishDexPageChange : MonoBehaviour
{
    public GameObject fishingController;
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
      
    }

    private void OnMouseDown ()
    {
        if(this.name == "Previous Page"  && fishingController.GetComponent<FishingController>().page > 0) {
            fishingController.GetComponent<FishingController>().page = fishingController.GetComponent<FishingController>().page -1;
        }

        // With 9 fish, 9 / 4 = 2, so pages 0 to 2 exist and page 2 shows only the ninth fish.
        if(this.name == "Next Page" && fishingController.GetComponent<FishingController>().page < fishingController.GetComponent<FishingController>().data.fish.Count / 4) {
            fishingController.GetComponent<FishingController>().page = fishingController.GetComponent<FishingController>().page +1;
        }
    }
}
