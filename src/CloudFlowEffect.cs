/*
 * Moves a cloud sprite from x=24 to x=-24 at a height band chosen by c_index, fading it in from
 * alpha 0 to 0.1 over its first second. When it reaches the end it restarts with a new random
 * delay, height and start. Start sets up the renderer, the first move and a random sprite, and
 * FixedUpdate advances the cloud each physics step.
 */
using UnityEngine;


public class CloudFlowEffect : MonoBehaviour
{
    //아래3개를 통해 index를 정함 C_pre0-1-2
    public Sprite[] sprites = new Sprite[3];
    public int c_index;

    float startTime;
    Vector3 startPosition;
    Vector3 endPosition;
    float distanceLength;

    float speed = 0.5f;
    SpriteRenderer spriteRenderer;

    float alphaTweenTime = 1f;
    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        InitMove();
        SetCloudSpriteRandom();
    }

    void FixedUpdate()
    {
        PlayCloudFlow();
    }

    void InitMove() {

        // The start is pushed up to 20 seconds into the future. Until then the elapsed time is
        // negative and Lerp clamps it to 0, so the cloud waits unseen at the start.
        startTime = Time.time + Random.Range(0.0f, 20.0f);
        float startY = SetCloudsRandomPositionY();
        startPosition = new Vector3(24.0f, startY, 0);
        endPosition = new Vector3(-24.0f, startY, 0);

        // The start and end are 48 units apart; at speed 0.5 a crossing takes 96 seconds.
        distanceLength = Vector3.Distance(startPosition, endPosition);
        transform.position = startPosition;
        //init alpha
        spriteRenderer.color = new Color(spriteRenderer.color.r,spriteRenderer.color.g ,spriteRenderer.color.b , 0.0f);
    }
    void PlayCloudFlow() {
        // Lerp clamps the fraction at 1, so once time runs out the position settles on endPosition
        // and the comparison restarts the cloud.
        if (transform.position == endPosition) {
            transform.position = startPosition;
            InitMove();

        } else {
            float fracComplete = (Time.time - startTime) * speed / distanceLength;
            transform.position = Vector3.Lerp(startPosition, endPosition, fracComplete);
            // This is also true before the delayed start, where Mathf.Lerp clamps to alpha 0. Half
            // a second after the start the alpha is 0.05, and after one second it is no longer
            // updated.
            if (Time.time - startTime < alphaTweenTime) {
                float currentAlpha = Mathf.Lerp(0, 0.1f, (Time.time - startTime)/alphaTweenTime);
                spriteRenderer.color = new Color(spriteRenderer.color.r,spriteRenderer.color.g ,spriteRenderer.color.b , currentAlpha);
            }
        }
    }

    //Set Something
    void SetCloudSpriteRandom() {
        // An integer range of 0 to 3 yields 0, 1 or 2, matching the three sprites.
        spriteRenderer.sprite = sprites[Random.Range(0,3)];
    }
    float SetCloudsRandomPositionY() {
        float value = 0.0f;
        // The upper bounds are exclusive, so case 0 gives -20 to -14, case 1 gives -9 to -4 and
        // case 2 gives 1 to 6. Any other index keeps 0.
        switch (c_index) {
            case 0: value = Random.Range(-20, -13);break;
            case 1: value = Random.Range(-9, -3);break;
            case 2: value = Random.Range(1,7);break;
        }
        return value;
    }
}
