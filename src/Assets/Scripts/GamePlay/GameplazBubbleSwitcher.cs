/*
 * Animates up to three bubbles between positions. Each slot holds a bubble, a target and an
 * optional waypoint, and Update moves every slot whose onTheMove is set. A move with goUp set
 * visits middlePosition first, then heads for targetPosition and stops there. Callers start a move
 * by filling a slot and setting onTheMove.
 */
using UnityEngine;

public class GameplazBubbleSwitcher : MonoBehaviour
{

    public struct BubbleSwith
    {
        public GameObject buuble;
        public Vector3 targetPosition;
        public Vector3 middlePosition;
        public bool onTheMove;
        public bool goUp;
        
    }

    public BubbleSwith _ActualBall = new BubbleSwith();
    public BubbleSwith _NextBall = new BubbleSwith();
    public BubbleSwith _FirstBall = new BubbleSwith();

	// Update is called once per frame
	void Update ()
	{

	
        // BubbleSwith is a struct, so MoveBubbles works on a copy and the result has to be stored
        // back into the field.
        if(_ActualBall.onTheMove)
        _ActualBall = MoveBubbles(_ActualBall);

        if (_NextBall.onTheMove)
            _NextBall = MoveBubbles(_NextBall);

        if (_FirstBall.onTheMove)
            _FirstBall = MoveBubbles(_FirstBall);

        
	}

    public BubbleSwith MoveBubbles(BubbleSwith bubble) {

        if (bubble.onTheMove)
        {

            float step;
            if (bubble.goUp)
            {
                // Lerp with 0.5 covers half the remaining distance each frame, so the speed
                // depends on the frame rate.
                bubble.buuble.transform.position = Vector3.Lerp(bubble.buuble.transform.position, bubble.middlePosition, 0.5f);
                step = Vector3.Distance(bubble.buuble.transform.position, bubble.middlePosition);
            }
            else
            {
                bubble.buuble.transform.position = Vector3.Lerp(bubble.buuble.transform.position, bubble.targetPosition, 0.5f);
                step = Vector3.Distance(bubble.buuble.transform.position, bubble.targetPosition);
            }
                // A distance of 2 from the target becomes 1, 0.5, then 0.25, which is below 0.3,
                // so the bubble snaps to the target on the third frame.
                if (step < 0.3f && !bubble.goUp)
                {
                    bubble.buuble.transform.position = bubble.targetPosition;
                    bubble.onTheMove = false;
                }
                else if (step < 0.2f && bubble.goUp)
                {
                    bubble.goUp = false;
                    step = Vector3.Distance(bubble.buuble.transform.position, bubble.targetPosition);

                }
        }
        return bubble;
    }
}
