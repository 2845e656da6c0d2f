/*
 * Scrolls a cloud left at a fixed speed. It picks a random sprite from clouds once at start and
 * destroys itself once past destroyXPosition.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    public float speed = 2f;
    public float destroyXPosition = -10f;
    public Sprite[] clouds;

    void Start()
    {
        GetComponent<SpriteRenderer>().sprite = clouds[Random.Range(0, clouds.Length)];
    }
    // Update is called once per frame
    void Update()
    {
        transform.Translate(Vector2.left * speed * Time.deltaTime);

        
        if (transform.position.x < destroyXPosition)
        {
            Destroy(gameObject);
        }
    }
}
