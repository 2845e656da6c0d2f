using UnityEngine;

public class LockToParent : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Resets the offset from the parent every frame, overriding any other movement of this
        // object.
        this.transform.localPosition = new Vector2(0.25f, 0.3f);
    }
}
