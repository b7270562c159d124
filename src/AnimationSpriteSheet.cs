/*
 * Plays a sprite-sheet animation on the renderer's material. After an optional delay, it advances
 * a frame counter at fps and maps it to one cell of a uvX by uvY grid on "_DistortTex".
 */
using UnityEngine;

public class AnimationSpriteSheet : MonoBehaviour {

    public int uvX = 4;
    public int uvY = 2;

    public bool animate = true;

    public float fps = 24;
    public float delay;

    private float index;
    private int uIndex;
    private int vIndex;
    private Vector2 size;
    private Vector2 offset;
    private Material myMat;

    void Start()
    {
        index = 0;

        myMat = GetComponent<Renderer>().material;
    }

    void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            return;
        }

        index += Time.deltaTime * fps;

        index = index % (uvX * uvY);

        size = new Vector2(1.0f / uvX, 1.0f / uvY);

        uIndex = (int)(index) % uvX;
        vIndex = (int)(index) / uvX;
        // Rows count down from the top. With a 4x2 grid, frame 5 gives uIndex 1, vIndex 1 and
        // offset (0.25, 0).
        offset = new Vector2(uIndex * size.x, 1.0f - size.y - vIndex * size.y);

        if (animate)
        {
            myMat.SetTextureOffset("_DistortTex", offset);
        }

        myMat.SetTextureScale("_DistortTex", size);
    }
}
