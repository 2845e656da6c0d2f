/*
 * Drives one FishDex slot. FishingController assigns fish every frame while in FishDex. Update
 * shows the fish's name with either its real sprite, if its id is in collectedFish, or a _fill
 * silhouette. Clicking a caught fish opens FishDexCloseUp with its details; clicking an uncaught
 * one only changes the header text.
 */
using UnityEngine;
using TMPro;

public class PrefabFishDisplay : MonoBehaviour
{

    public TextMeshPro FishDexText;

    public TextMeshPro  text;

    private GameObject fishingController;
    public Fish fish = new Fish();

    public GameObject fishName;

    public GameObject fishDescription;

    public SpriteRenderer dexfishImage;
    public SpriteRenderer fishImage;


    // Start is called before the first frame update
    public void Start()
    {
        // Found by name, so the controller object must be named FishingController and be active
        // when this starts.
        fishingController = GameObject.Find("FishingController");
    }

    // Update is called once per frame
    void Update()
    {
        // Null comes from ElementAtOrDefault on a short last page and blanks the slot.
        if(this.fish == null) {
            this.text.text = "";
            this.fishImage.sprite = null;
            return;
        }
        this.text.text = fish.name;
        if(fishingController.GetComponent<FishingController>().collectedFish.Contains(fish.id)){
            this.fishImage.sprite = Resources.Load<Sprite>(fish.image);

        }else {
            // e.g. the image Swordfish loads Swordfish_fill.
            this.fishImage.sprite = Resources.Load<Sprite>(fish.image + "_fill");
        }
        
    
    }

    private void OnMouseDown ()
    {
        if(fishingController.GetComponent<FishingController>().collectedFish.Contains(fish.id)){
            // The state is set first, and the FishDexCloseUp branch activates the filled panel.
            fishingController.GetComponent<FishingController>().SetState(State.FishDexCloseUp);
            fishName.GetComponent<TextMeshPro>().text = fish.name;
            fishDescription.GetComponent<TextMeshPro>().text = fish.description;
            dexfishImage.sprite = Resources.Load<Sprite>(fish.image); // resource path without extension
        }else {
           FishDexText.text = "You have not caught this slippery fish.";
        }
    }

}
