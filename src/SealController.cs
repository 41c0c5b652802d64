/*
 * Drives a seal that waits to the right of the screen and lunges left toward the penguin, tracking
 * its height, while the penguin is below the water line and not dead. The launched and relaxed
 * flags run the cycle: CheckLaunch starts a lunge, Launch ends it once the seal passes the
 * penguin's starting x, and the penguin leaving the water or dying relaxes the seal while its
 * velocity and tilt ease to zero. LateUpdate clamps position and tilt after each frame's movement.
 */
using UnityEngine;

public class SealController : MonoBehaviour
{
    //Movement parameters
    Transform myTransform;
	Transform penguinTransform;
    Rigidbody2D myBody;

    PenguinActions penguinActions;

    Animator myAnimator;

    bool launched, relaxed;

    Vector2 ReferenceVelocity = Vector2.zero;
    float ReferenceAngle;
    float thirdSpriteWidth;
    float cameraRight;
    const float Y_SPD = 7, X_SPD = 3;
    float WATER_LINE, BOTTOM_LINE, PENGUIN_X;

    void Start(){
        myTransform = transform;
        penguinTransform = FindObjectOfType<PenguinState>().transform;
        myAnimator = GetComponent<Animator>();
        myBody = GetComponent<Rigidbody2D>();
        // The right bound below sits two thirds of a sprite beyond the screen edge.
        thirdSpriteWidth = GetComponent<SpriteRenderer>().sprite.bounds.size.x/3;
        cameraRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)).x+thirdSpriteWidth*2;//Camera Right
        // Two units below the water line, one unit less margin than the three above the bottom.
        WATER_LINE = WorldDefiners.GetWaterLine()-2;
        BOTTOM_LINE = WorldDefiners.GetBotOffWorld()+3;
        // Read once, so lunges end where the penguin stood at Start.
        PENGUIN_X = penguinTransform.position.x;

        penguinActions = penguinTransform.GetComponent<PenguinActions>();
    }

    void Update(){
        if(penguinTransform.position.y < WorldDefiners.GetWaterLine() && penguinActions.GetState() != PenguinState.State.DEAD)
		{
            if(!launched){
                CheckLaunch();
            }else{
                if(!relaxed){
                    Launch();
                }
            }
		}else{
            // Relax fires once per lunge; clearing launched lets CheckLaunch start another if the
            // penguin goes back under while the seal is still right of PENGUIN_X.
            if(!relaxed && launched){
                relaxed = true;
                myAnimator.SetBool("Relax", true);
                myAnimator.SetBool("Attack", false);
                launched = false;
            }
            // Eases to rest over about half a second instead of stopping at once.
            if(myBody.velocity != Vector2.zero){
                myBody.velocity = Vector2.SmoothDamp(myBody.velocity, Vector2.zero, ref ReferenceVelocity, 0.5f);
            }
            if(!Mathf.Approximately(myTransform.rotation.z, 0))
                transform.rotation = new Quaternion(0, 0, Mathf.SmoothDamp(myTransform.rotation.z, 0, ref ReferenceAngle, 0.5f), Quaternion.identity.w);
            
        }
    }

    void LateUpdate(){
        ClampPositions();
    }

    /* Moves after animation has finished */
    void Launch(){
        if(myTransform.position.x > PENGUIN_X){
            Move();
        }else{
            // Once relaxed under water, Update skips both calls, so nothing here changes the
            // seal's velocity.
            relaxed = true;
            myAnimator.SetBool("Attack", false);
            myAnimator.SetBool("Relax",true);
        }
    }

    void Move(){
        // Always pushes left at 3; the vertical 7 is added only when the penguin is more than 0.5
        // units above or below.
        Vector2 targetVelocity = new Vector2(-X_SPD, 0);
        if(penguinTransform.position.y + 0.5f < myTransform.position.y)
			targetVelocity = new Vector2(-X_SPD, -Y_SPD);
		else if(penguinTransform.position.y - 0.5f > myTransform.position.y)
			targetVelocity = new Vector2(-X_SPD, Y_SPD);

		Quaternion lookRotation = Quaternion.LookRotation(penguinTransform.position - myTransform.position, Vector3.up);
        transform.rotation = new Quaternion(0, 0, lookRotation.z, Quaternion.identity.w);
		myBody.velocity = Vector2.SmoothDamp(myBody.velocity, targetVelocity, ref ReferenceVelocity, 0.25f);
    }

    void ClampPositions(){
        myTransform.position = new Vector2(myTransform.position.x, Mathf.Clamp(myTransform.position.y, BOTTOM_LINE, WATER_LINE));
        if(myTransform.position.y > WATER_LINE || myTransform.position.y < BOTTOM_LINE || myTransform.position.x < PENGUIN_X)
            transform.rotation = new Quaternion(0, 0, Mathf.SmoothDamp(myTransform.rotation.z, 0, ref ReferenceAngle, 0.5f), Quaternion.identity.w);
        // z × 180 is kept within ±25, so the stored z is at most about 0.139.
        transform.rotation = new Quaternion(0,0,Mathf.Clamp(myTransform.rotation.z*180, -25, 25)/180, Quaternion.identity.w);
    }

    void CheckLaunch(){
        // With cameraRight already widened, this fires once the center is no more than one sprite
        // width beyond the screen edge.
        if(myTransform.position.x - thirdSpriteWidth <= cameraRight){
            if(myTransform.position.x > PENGUIN_X){
                myAnimator.SetBool("Attack", true);
                myAnimator.SetBool("Relax", false);
                launched = true;
                relaxed = false;
            }
        }
    }

}
