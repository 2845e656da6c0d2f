/*
 * Runs the game as a state machine: Update checks state every frame, turning panels on and off,
 * reading keys and changing state, while coroutines handle the timed steps. Play opens with the
 * narrative coroutine and then the player walks; the fisherman's x position switches between
 * Walking, CanFish (x > 3) and CanShop (x < -3). Pressing F starts StartFishing, whose bite leads
 * to GotABite and the FishOnLine arrow mini game, which ends in CaughtAFish or LostAFish. Other
 * scripts read state, data, money and currentRodIndex and call SetState, which hides the shared
 * panels before each change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using TMPro;
using System;
using System.Linq;

/// <summary>
/// States shared by every script; several scripts allow walking or menus only in Start, Walking,
/// CanFish and CanShop.
/// </summary>
public enum State 
{
    Narrative,
    NarrativeActive,
    NarrativeEnd,
    Start,
    Walking,
    CanFish,
    CanShop,
    Fishing,
    FishOnLine,
    MiniGame,
    Shopping,
    FishCaught,
    DisplayFish,
    InShop,
    FishDex,
    FishDexCloseUp,
    Ending
}

public class FishingController : MonoBehaviour

{

    /// <summary>
    /// Starting in Narrative makes the first Update launch the opening narrative.
    /// </summary>
    public State state = State.Narrative;

    /// <summary>
    /// Seconds left to catch the fish. GotABite sets it to 3 to 5, and each FishOnLine frame
    /// subtracts Time.deltaTime.
    /// </summary>
    private float fishTime;

    /// <summary>
    /// Seconds each opening line stays on screen.
    /// </summary>
    public float NARRATIVE_WAIT = 0.5f;

    public GameObject bar;

    public GameObject arrow;

    public GameObject timer;

    public GameObject description;

    public GameObject fishDisplay;

    public GameObject fishName;

    public SpriteRenderer fishImage;

    public GameObject fishDescription;

    public GameObject fishDexMenu;

    public GameObject fishDexCloseUp;

    public TextMeshProUGUI moneyUI;

    /// <summary>
    /// Ids of caught fish, one entry per catch, so repeat catches are stored again; the FishDex
    /// only checks Contains.
    /// </summary>
    public List<int> collectedFish = new List<int>();

    public GameObject store;

    public TextMeshPro speechText;

    public GameObject speechBubble;

    public GameObject UILayer;

    public GameObject fisherman;

    public Animator narrativeAnimation;

    private Animator fishermanAnimator;


    public AudioSource voice;

    public AudioSource casting;

    public AudioSource pullvoice;

    /// <summary>
    /// Arrow speed in units per second, with the sign giving direction; it flips at the ends of the
    /// bar.
    /// </summary>
    private int velocity;
    public int speed;

    /// <summary>
    /// Null until Start deserializes the embedded JSON; other scripts read rods and fish from here.
    /// </summary>
    public Database data;

    /// <summary>
    /// Zero-based FishDex page of pageSize fish. FishDexPageChange changes it, and Escape resets
    /// it.
    /// </summary>
    public int page;
    private int pageSize = 4;

    
    /// <summary>
    /// Index into data.rods of the owned rod. The shop always offers index + 1, and GetRandomFish
    /// filters by this rod's level.
    /// </summary>
    public int currentRodIndex = 0; 
    public Fish currentFish;

    public int money;

    /// <summary>
    /// Set by buying the secret; from then on the CanShop branch shows a fixed line and returns
    /// early.
    /// </summary>
    private bool gameend;

    // Start is called before the first frame update
    void Start()
    {
        // Rods must stay in upgrade order because each purchase steps currentRodIndex by one. Fish
        // levels 1 to 3 match rod levels, and image names are Resources sprite paths.
        string jsonContent = @"{
    ""rods"": [
        {
            ""id"": 1,
            ""name"": ""basic rod"",
            ""description"": ""Description Fishing rod 1"",
            ""image"": ""rod1"",
            ""level"": 1,
            ""price"": 0
        },
        {
            ""id"": 2,
            ""name"": ""Okayish Rod"",
            ""description"": ""This Rod is just OK, but better than yours."",
            ""image"": ""rod2"",
            ""level"": 2,
            ""price"": 50
        },
        {
            ""id"": 3,
            ""name"": ""Bestest Rod"",
            ""description"": ""The bestest rod eva."",
            ""image"": ""rod3"",
            ""level"": 3,
            ""price"": 200
        }
    ],
    ""fish"": [
        {
            ""id"": 1,
            ""name"": ""Sword Fish"",
            ""description"": ""This Fish is sharp"",
            ""image"": ""Swordfish"",
            ""level"": 1,
            ""weight"": 10,
            ""sell"": 5
        },
        {
            ""id"": 2,
          ""name"": ""Clown Fish"",
            ""description"": ""This fish is still clowning around"",
            ""image"": ""Clownfish"",
            ""level"": 1,
            ""weight"": 8,
            ""sell"": 10
        },
        {
            ""id"": 3,
            ""name"": ""Rat Fish?"",
            ""description"": ""Must be running from something"",
            ""image"": ""Rat"",
            ""level"": 1,
            ""weight"": 12,
            ""sell"": 15
        },
        {
            ""id"": 4,
            ""name"": ""Cat Fish"",
            ""description"": ""Its chasing something"",
            ""image"": ""Catfish"",
            ""level"": 2,
            ""weight"": 9,
            ""sell"": 25
        },
        {
            ""id"": 5,
            ""name"": ""Trumpet fish"",
            ""description"": ""Doot Doot"",
            ""image"": ""TrumpetFish"",
            ""level"": 2,
            ""weight"": 11,
            ""sell"": 50
        },
        {
            ""id"": 6,
            ""name"": ""Sergent Major Fish"",
            ""description"": ""This fish has seen some stuff"",
            ""image"": ""Sergentmajor"",
            ""level"": 2,
            ""weight"": 7,
            ""sell"": 75
        },
        {
            ""id"": 7,
            ""name"": ""Hammerhead fish"",
            ""description"": ""I can finally fix these nails."",
            ""image"": ""Hammerhead"",
            ""level"": 3,
            ""weight"": 13,
            ""sell"": 350
        },
        {
            ""id"": 8,
            ""name"": ""Man Fish"",
            ""description"": ""Tags say to return to 42 wallaby way, sydney"",
            ""image"": ""ManFish"",
            ""level"": 3,
            ""weight"": 6,
            ""sell"": 200
        },
        {
            ""id"": 9,
            ""name"": ""Placeholder Fish"",
            ""description"": ""Someone forgot to draw a fish"",
            ""image"": ""Fish"",
            ""level"": 3,
            ""weight"": 14,
            ""sell"": 50
        }
    ],
  ""openingText"": [
      ""It's been 6 years since my family was taken from me."",
      ""We thought we were safe…."",
      ""we were so wrong."",
      ""I'm a different man now."",
      ""Stronger, fitter and Much. More."",
      ""Vengeful."",
      ""I've bided my time, perfecting my skills"",
      ""and now it's time for me to take revenge"",
      ""on the creatures that ruined my life."",
      ""Those gods forsaken FISH."",
      ""Im now fighting back in the only way I know how……."",
  ],
  ""speechBubbles"": [
      ""I'll get you fish…"",
      ""Hmmmm"",
      ""It's a good day for revenge"",
      ""For my family, I will fish"",
      ""I've gotta catch them all""
  ],
  ""shopKeeperBubbles"": [
      ""Best supplies on this wharf""
  ]

}

";
    
        // Newtonsoft maps each JSON key onto the Database field of the same name.
        data = JsonConvert.DeserializeObject<Database>(jsonContent);

        fishermanAnimator = fisherman.GetComponent<Animator>();
        Debug.Log(data);
    }

    /// <summary>
    /// Every change hides the description, fish display, bar, FishDex menu, close-up and speech
    /// bubble and shows UILayer, so each state's branch in Update must re-enable its own panels
    /// every frame.
    /// </summary>
    public void SetState(State state) {
        //deactivate all the menus when changing state
        description.SetActive(false);
        fishDisplay.SetActive(false);
        bar.SetActive(false);
        fishDexMenu.SetActive(false);
        fishDexCloseUp.SetActive(false);
        speechBubble.SetActive(false);
        UILayer.SetActive(true);
        this.state = state;
    }

    // Update is called once per frame
    void Update()
    {
        //behavior based on state
        if(fisherman.transform.position.x > 3f && state == State.Walking) {
            // Crossing x = 3 to the right while Walking enables fishing, and the check below
            // undoes it when walking back. At exactly 3 neither check fires.
            SetState(State.CanFish);
            Debug.Log("can fish");
        }
        if(fisherman.transform.position.x < 3f && state == State.CanFish) {
            SetState(State.Walking);
            Debug.Log("walking");
        }

         // The shop zone mirrors this at x = -3. Both zones switch only from Walking, so moving
         // between them passes through Walking.
         if(fisherman.transform.position.x < -3f && state == State.Walking) {
            SetState(State.CanShop);
            Debug.Log("can shop");
        }
        if(fisherman.transform.position.x > -3f && state == State.CanShop) {
            SetState(State.Walking);
            Debug.Log("walking");
        }

        if(state == State.Narrative) {
            // Leaving Narrative before starting the coroutine ensures it starts once, not every
            // frame.
            SetState(State.NarrativeActive);
            StartCoroutine(StartNarrative());

        }

        if(state == State.NarrativeActive) {
            // SetState hid the bubble, so it is shown again here, with UILayer hidden, for the
            // whole narrative.
            speechBubble.SetActive(true);
            UILayer.SetActive(false);
        }

        if(state == State.NarrativeEnd) {
            // StartNarrative sets NarrativeEnd when its lines run out. RandomSpeech is started
            // only here, so it shows a single bubble.
            SetState(State.Start);
            StartCoroutine(RandomSpeech());
            narrativeAnimation.SetBool("Start", true);

        }
        
        //show fishing menu when in start
        if(state == State.Start)
        {
            description.SetActive(true);
            description.GetComponent<TextMeshPro>().text = "Press F to start fishing";
        }
        if(state == State.CanFish)
        {
            description.SetActive(true);
            description.GetComponent<TextMeshPro>().text = "Press F to start fishing again";
        }
        if(state == State.FishOnLine){
            //start catching mini game
            bar.SetActive(true);
            description.SetActive(true);
            // Rounds to whole seconds, e.g. 3.6 remaining shows 4.
            timer.GetComponent<TextMeshPro>().text = "You have " + Math.Round(fishTime).ToString() + " seconds remaining.";
            
            // The arrow bounces between x 0.4 and 6.4; between those points it keeps its current
            // velocity.
            if(arrow.transform.position.x > 6.4){
                velocity = -1 * speed;
            }else if(arrow.transform.position.x < .4) {
                velocity = 1 * speed;
            }
            arrow.transform.position = arrow.transform.position + new Vector3(velocity * Time.deltaTime, 0, 0);
            fishTime -= Time.deltaTime;
            if(fishTime <= 0f){
                //lost the fish
                LostAFish();
            }
            
            // Pressing E catches the fish only if the arrow is strictly between x 2.7 and 4.089;
            // any other position loses it.
            if(Input.GetKeyDown("e"))
            {
                //fish caught
                if(arrow.transform.position.x > 2.7f && arrow.transform.position.x < 4.089f) {
                     CaughtAFish();
                }else {
                    LostAFish();
                }
            }
        }
        if(state == State.Fishing){
            // show the fishing state, show the UI
            description.SetActive(true);
        }
        if(state == State.FishCaught)
        {
            //show the FishDisplay
            fishDisplay.SetActive(true);
        }

        if(state == State.FishDex) {

            // Stops the walk animation, since PlayerController no longer updates it outside the
            // free-roam states.
            fishermanAnimator.SetBool("IsWalking", false);
            //show fish dex layout
            fishDexMenu.SetActive(true);

            //update the fish display with the current page of fish, 4 fish per page
            List<Fish> pageFish = data.fish.Skip(page*pageSize).Take(pageSize).ToList();
            // On page 2 with 9 fish the slice holds one fish, so slots 2 to 4 get null and blank
            // themselves. If the page is empty or a slot cannot be found, the exception is caught
            // and logged, and slots assigned before it keep their new fish.
            try {
                GameObject.Find("Fish 1").GetComponent<PrefabFishDisplay>().fish = pageFish[0];
                GameObject.Find("Fish 2").GetComponent<PrefabFishDisplay>().fish = pageFish.ElementAtOrDefault(1);
                GameObject.Find("Fish 3").GetComponent<PrefabFishDisplay>().fish = pageFish.ElementAtOrDefault(2);
                GameObject.Find("Fish 4").GetComponent<PrefabFishDisplay>().fish = pageFish.ElementAtOrDefault(3);

            }catch (Exception e) {
                Debug.Log("couldnt update fish");
            }

        }

        if(state == State.InShop) {
           fishermanAnimator.SetBool("IsWalking", false);
        }

        if(state == State.FishDexCloseUp) {
            fishDexCloseUp.SetActive(true);
        }

        if(state == State.CanShop) {
            description.SetActive(true);
            // Once the secret is bought this line replaces the shop offer. The return skips the
            // rest of Update, including the F purchase handling below.
            if(gameend) {
                description.GetComponent<TextMeshPro>().text = "I'm the fish that killed your family.";
                return;
            }
            
            // With three rods the last index is 2; from there the shop offers the secret for 2000
            // instead of a rod.
            if(currentRodIndex >= data.rods.Count -1) {
                if(money < 2000) {
                    description.GetComponent<TextMeshPro>().text = "Secret. Cost: 2000";
                } else {
                    description.GetComponent<TextMeshPro>().text = "Press F to buy the secret. Cost: 2000";
                }
                
            }else {
                Rod rod = data.rods[currentRodIndex + 1];
                
                
                // e.g. at index 0 with 30 money, the Okayish Rod costs 50, so the come-back
                // message shows.
                if(money < rod.price) {
                     description.GetComponent<TextMeshPro>().text = "The next rod, " + rod.name + ". Cost: " + rod.price.ToString() + " come back when you have the money!";
                } else {
                    description.GetComponent<TextMeshPro>().text = "Press F to buy the next rod, " + rod.name + ". Cost: " + rod.price.ToString();
                }
                
            }
           
        }

        //keyboard shortcuts
        if(state == State.FishDex && Input.GetKeyDown("escape")) {
            // Leaving the FishDex resets paging so it reopens at the first page.
            page = 0;
            SetState(State.Walking);
        }
        if(state == State.FishDexCloseUp && Input.GetKeyDown("escape")) {
            fishDexCloseUp.SetActive(true);
            // SetState hides the close-up panel again, and the FishDex branch redraws the menu on
            // the next frame.
            SetState(State.FishDex);
        }
        if (state == State.CanFish || state == State.Start)
        {
            // SetState(Fishing) leaves Start and CanFish, so further F presses are ignored until
            // the attempt ends.
            if(Input.GetKeyDown("f")){
                Debug.Log("You've Started Fishing");
                description.GetComponent<TextMeshPro>().text = "Waiting for a fish...";
                SetState(State.Fishing);
                StartCoroutine(StartFishing());
            }   
        }

        if(state == State.FishCaught && Input.GetKeyDown("escape"))
        {
            fishermanAnimator.SetBool("FishCaught", false);
            SetState(State.Walking);
        }

        if(state == State.DisplayFish && Input.GetKeyDown("escape")) {
            SetState(State.Walking);
        }

        // Runs after the CanShop display branch, so new money and prices show on the next frame.
        // For example, at index 0 with 60 money the player pays 50, leaving 10, and the index
        // becomes 1.
        if(state == State.CanShop && Input.GetKeyDown("f")){
            if(currentRodIndex >= data.rods.Count-1 && money < 2000) {
                return;
            }
            if(currentRodIndex >= data.rods.Count-1) {
                // Buying the secret costs 2000 and sets gameend, which fixes the shop text from
                // then on.
                AddMoney(-2000);
                gameend = true;
                return;
            }
            Rod rod = data.rods[currentRodIndex + 1];
            if(money < rod.price) {
                return;
            }
            AddMoney(-rod.price);
            currentRodIndex ++;
            
        }


    }

    IEnumerator StartNarrative(){
        // The voice loops for the whole narrative. With 11 lines at the default wait of 0.5, the
        // sequence lasts about 5.5 seconds.
        voice.loop = true;
        voice.Play();
        foreach (string LineOfDialog in data.openingText)
        {
            Debug.Log(LineOfDialog);
            speechText.text = LineOfDialog;
            yield return new WaitForSeconds(NARRATIVE_WAIT);
        }

        voice.loop = false;
        voice.Stop();
        // Update sees NarrativeEnd on its next frame and moves to Start.
        SetState(State.NarrativeEnd);
    }

    IEnumerator RandomSpeech() {
        // Integer Random.Range excludes the maximum, so the delay is 8 to 11 whole seconds.
        yield return new WaitForSeconds(UnityEngine.Random.Range(8,12));
        speechBubble.SetActive(true);
        voice.Play();
        // Ordering by fresh Guids shuffles the list, so the first element is a random line.
        string displayText = data.speechBubbles.OrderBy(x => Guid.NewGuid()).FirstOrDefault();
        Debug.Log(displayText);
        speechText.text = displayText;
        yield return new WaitForSeconds(5);
        speechBubble.SetActive(false);
    }

    IEnumerator StartFishing(){
        //wait a few seconds for a bite
        casting.Play();
        // Clears the bite and finished flags left from an earlier attempt before casting.
        fishermanAnimator.SetBool("GotABite", false);
        fishermanAnimator.SetBool("FinishedFishing", false);
        fishermanAnimator.SetBool("BeginCasting", true);

        // The range is integer, so the wait is 3 or 4 seconds, followed by 1 more second after the
        // bite animation before the mini game.
        yield return new WaitForSeconds(UnityEngine.Random.Range(3,5));
        fishermanAnimator.SetBool("BeginCasting", false);

        fishermanAnimator.SetBool("GotABite", true);
        yield return new WaitForSeconds(1);
        GotABite();
    }

    private void GotABite(){
        
        pullvoice.Play();
        //got a bite
        description.GetComponent<TextMeshPro>().text = "You've Got a Bite! Press E when the arrow is in the blue zone to catch the fish!";

        // Integer Random.Range puts the arrow at x 1, 2, 3 or 4, inside the bounce range, moving
        // right.
        arrow.transform.position = new Vector3(UnityEngine.Random.Range(1, 5), 0, arrow.transform.position.z);
        //show the fishing game
        velocity = speed;
        // Float Random.Range includes both ends, so the player gets 3 to 5 seconds.
        fishTime = UnityEngine.Random.Range(3f, 5f);

        // SetState hides the description, but the FishOnLine branch shows it again with the text
        // set above.
        SetState(State.FishOnLine);
        
    }

    private void CaughtAFish(){

        fishermanAnimator.SetBool("FishCaught",true);
        //get random fish from controller
       SetState(State.FishCaught);
       Fish fish = GetRandomFish();

       currentFish = fish;

       //name
       fishName.GetComponent<TextMeshPro>().text = "You got a " + fish.name + "!";

       //description
       fishDescription.GetComponent<TextMeshPro>().text = fish.description;
       // Loads a Sprite from a Resources folder by the fish's image name; a missing asset gives
       // null.
       fishImage.sprite = Resources.Load<Sprite>(fish.image);
       
       //add money
       AddMoney(fish.sell);

       //add fish to fishDex
       collectedFish.Add(fish.id);
    }

    /// <summary>
    /// Negative amounts pay for purchases, and callers check funds first. The money label is
    /// refreshed on every change.
    /// </summary>
    public void AddMoney(int ammount) {
        money = money + ammount;
        moneyUI.text = money.ToString();
    }

    private Fish GetRandomFish() {
        
        // e.g. the level 1 rod allows fish 1 to 3, while the level 3 rod allows all nine.
        Rod currentRod = data.rods[currentRodIndex];
        
        // Filter fish based on level
        var filteredFish = data.fish.Where(f => f.level <= currentRod.level);

        
        // Randomly select from filtered fish
        var randomFish =  filteredFish.OrderBy(elem => Guid.NewGuid()).First();

        // Guid ordering shuffles the filtered fish, so First returns a random eligible fish.
        return randomFish;
    }

    private void LostAFish() {
        fishermanAnimator.SetBool("GotABite", false);
            fishermanAnimator.SetBool("FinishedFishing", true);
            description.GetComponent<TextMeshPro>().text = "You Lost The Fish! Press F to start fishing again.";
            // Walking lets the zone check return to CanFish on the next frame if the fisherman is
            // still past x = 3, which makes F work again.
            SetState(State.Walking);
    }
}
