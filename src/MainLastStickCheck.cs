/*
 * Drives each domino stick. The isStart flag gates the forces applied in FixedUpdate. A hit from
 * anything other than ground or a FixStick starts a stick and plays a sound. Once a started stick
 * hits "domino_1|20", it calls MainGm.NormalEnd once. Infinite sticks flip direction when they
 * touch a differently named FixStick.
 */
using UnityEngine;

public class MainLastStickCheck : MonoBehaviour {
    public bool isStart = false;
    public StickType stickType;
    public bool isNormalEndAction = false;
    public bool isRight = true;
    string preWallName = string.Empty;
    public enum StickType
    {
        none,
        normal,
        infinite
    }
	void Start () {
	
	}
	
	void Update () {
	
	}

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("Ground")) return;
        if (other.gameObject.CompareTag("FixStick"))
        {
            // Remembering the last wall's name means repeated contacts with the same wall flip
            // direction only once.
            if (preWallName != other.gameObject.name)
            {
                preWallName = other.gameObject.name;
                isRight = !isRight;
            }
            return;
        }
        else
        {
            if (!isStart)
            {
                isStart = true;
                MasterAudio.PlaySound("dominonormal");
            }
            else
            {
                if (!isNormalEndAction && other.gameObject.name == "domino_1|20")//마지막 스틱
                {
                    isNormalEndAction = true;
                    // Needs an object named "_GM" that has MainGm; isNormalEndAction stays set
                    // until NormalEnd clears it.
                    StartCoroutine(GameObject.Find("_GM").GetComponent<MainGm>().NormalEnd());
                }
            }
        }
    }

    // This function is called every fixed framerate frame, if the MonoBehaviour is enabled
    void FixedUpdate()
    {
        if (!isStart) return;
        if (stickType == StickType.normal)
        {
            float angle = transform.localRotation.eulerAngles.z;
            float boundary = 150;
            // Pushes only while z is in 345 to 360 or 0 to 150 degrees; at a 50 Hz fixed step that
            // is -100*0.02 = -2 torque per step.
            if ((360 >= angle && angle >= 345) || (0 <= angle && angle <= boundary))
            {
                rigidbody.AddTorque(0, 0, -100 * Time.fixedDeltaTime);
            }
        }
        else if (stickType == StickType.infinite)
        {
            // Torque and a sideways force both follow isRight, so after a wall flip the stick is
            // driven back the other way.
            rigidbody.AddTorque(0, 0, (isRight ? -100 : 100) * Time.fixedDeltaTime);
            rigidbody.AddForceAtPosition((isRight ? Vector3.right : Vector3.left) * 50 * Time.fixedDeltaTime, transform.position);		
        }

    }
}
