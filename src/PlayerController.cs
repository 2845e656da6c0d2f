/*
 * Moves the fisherman sideways with the Horizontal axis, but only while FishingController is in
 * Start, Walking, CanFish or CanShop. It also sets the Animator's IsWalking and Direction;
 * FishingController checks its x position to enter the fishing and shop zones.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float moveSpeed = 5f; // Adjust the speed as needed
    private Animator animator;

    public GameObject fishingController;

    State state = State.Start;

    void Start() {
        animator = GetComponent<Animator>();
        animator.SetFloat("Direction", 1);
    }

    // Update is called once per frame
    void Update()
    {
        state = fishingController.GetComponent<FishingController>().state;
        if(state == State.Start || state == State.Walking || state == State.CanFish || state == State.CanShop) {
            float horizontalInput = Input.GetAxis("Horizontal");
            Vector3 movement = new Vector3(horizontalInput, 0f, 0f);
            
            // Modify the transform position of the game object
            transform.Translate(movement * moveSpeed * Time.deltaTime);
            
            // A 0.1 dead zone keeps tiny axis values from starting the walk animation. When idle,
            // Direction keeps its last value.
            if(horizontalInput > 0.1f){
                animator.SetBool("IsWalking", true);
                animator.SetFloat("Direction", 1f);
            }else if (horizontalInput < -0.1f) {
                animator.SetBool("IsWalking", true);
                animator.SetFloat("Direction", -1f);
            }else {
                animator.SetBool("IsWalking", false);
            }
        }
        
    }

}
