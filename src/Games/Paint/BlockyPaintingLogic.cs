/*
 * Turns player 1's right hand into a brush. The blocks held choose the paint colour. The hand's
 * depth offset from the shoulder decides whether to paint or erase. A smoothed screen position
 * places both the paint stamps and the brush sprites.
 */
using UnityEngine;

public class BlockyPaintingLogic : MonoBehaviour {

    public Transform paintSprite;

    public Transform brush;
    public Transform brushIndicator;
    Vector3 smoothPos;

	// Use this for initialization
	void Start () {
        KinectData.instance.InitColourProfiles(0.2f, 0.6f, true);
	
	}
	
	// Update is called once per frame
	void Update () {
        int b = KinectData.instance.GetBlocks(1, "blue").Count;
        int r = KinectData.instance.GetBlocks(1, "red").Count;
        int y = KinectData.instance.GetBlocks(1, "yellow").Count;

        Color colour = Color.white;
        // This first pass picks a dominant colour the same way the maze does; the mixing pass
        // below can override it.
        if (b + r + y > 0)
        {
            colour = Color.blue;
            if (r > b && r > y)
            {
                colour = Color.red;
            }
            if (y > b && y > r)
            {
                colour = Color.yellow;
            }
        }

        Vector3 p = KinectData.instance.GetHandPosR(1);
        Vector3 shoulderPos = KinectData.instance.GetShoulderPosR(1);
        Vector3 dif = p - shoulderPos;

        // Scales the hand coordinates by the visible height, and x also by the aspect ratio; for
        // example, y = 0.25 with orthographic size 5 gives 2.5.
        p.y *= Camera.main.orthographicSize * 2;
        p.x *= Camera.main.orthographicSize * 2 * Screen.width/Screen.height;
        p.z = 0;

        float smoothness = 0.5f;
        // The brush moves halfway to the new position each frame, so a 2-unit jump is covered as
        // 1, then 1.5, then 1.75.
        smoothPos += smoothness * (p - smoothPos);

        float count = r + b + y;
        if (count > 0)
        {
            if (r > 0 && y == 0 && b == 0)
            {
                colour = Color.red;
            }

            if (r == 0 && y > 0 && b == 0)
            {
                colour = Color.yellow;
            }

            if (r == 0 && y == 0 && b > 0)
            {
                colour = Color.blue;
            }

            // Two colours held without the third are mixed: red and yellow make orange, red and
            // blue make purple, and yellow and blue make green. With all three held, the earlier
            // dominant choice stays.
            if (r > 0 && y > 0 && b == 0)
            {
                colour = new Color(1, 0.5f, 0);
            }

            if (r > 0 && y == 0 && b > 0)
            {
                colour = new Color(0.5f, 0, 1);
            }

            if (r == 0 && y > 0 && b > 0)
            {
                colour = new Color(0, 0.5f, 0);
            }
        }

        if (Mathf.Abs(dif.z) > 0.4f && colour != Color.white)
        {
            // Stamp size grows with reach: a depth offset of 0.5 gives 2 × 0.3 = 0.6.
            float scale = 2 * (Mathf.Abs(dif.z) - 0.2f);
            
            Transform s = Instantiate(paintSprite, smoothPos, Quaternion.identity) as Transform;
            s.localScale = Vector3.one * scale;
            s.GetComponent<SpriteRenderer>().color = colour;
        }

        // delete
        if(colour == Color.white && Mathf.Abs(dif.z) > 0.4f)
        {
            // With no block held, reaching out erases every sprite within 0.5 units of the brush
            // except the brush and its indicator, then shows the indicator black.
            foreach (SpriteRenderer srn in FindObjectsOfType<SpriteRenderer>())
            {
                if (srn.transform != brush && srn.transform != brushIndicator)
                {
                    Vector2 distance = smoothPos - srn.transform.position;
                    if (distance.magnitude < 0.5f)
                    {
                        Destroy(srn.gameObject);
                    }
                }
            }
            colour = Color.black;
        }

        colour.a = 0.5f;

        brushIndicator.GetComponent<SpriteRenderer>().color = colour;

        // The indicator grows to full size as reach nears the 0.4 threshold; for example, an
        // offset of 0.2 gives 0.5.
        float indicatorScale = Mathf.Min(1, Mathf.Abs(dif.z) / 0.4f);
        indicatorScale = Mathf.Clamp(indicatorScale, 0, 2);
        brush.position = smoothPos;
        brushIndicator.localScale = Vector3.one * indicatorScale;
    }
}
