using UnityEngine;

public class GroundDetect : MonoBehaviour
{
    public GameObject ground;
    public bool isDomino;
    /// <summary>
    /// Number of domino colliders overlapping now; isDomino is cleared only when this falls back to
    /// zero.
    /// </summary>
    private int dominoCount = 0;
    void Start()
    {
    }
    void Update()
    {
    }
    void OnTriggerEnter(Collider coll)
    {
        if (coll.transform.CompareTag("Player"))
        {
            Global.landGround = ground;
        }
        else if (coll.transform.CompareTag("Domino"))
        {
            dominoCount++;


            // 캐릭터가 올라온점이 만일 도미노일경우는 도미노 시작점에 다시 위치를 표시시키는 것이기 때문에 isDomino에 다시 표시시키지 않는다.
            StickControl tmpSti = coll.gameObject.GetComponentInParent<StickControl>();
            if (tmpSti != null)
            {
                if (!tmpSti.isStarted) //아직 게임이 시작하지 않았다면. 즉 일반적인 도미노.
                {
                    isDomino = true;
                }
            }
        }
    }
    // 상태 초기화
    void OnTriggerExit(Collider coll) // 도미노에서 내려왔을때
    {
        if (coll.transform.CompareTag("Domino"))
        {
            // An exit without a matching enter leaves the count at zero instead of going negative.
            if (dominoCount > 0)
            {
                dominoCount--;
            }
            else
            {
                dominoCount = 0;
            }
            if (dominoCount == 0)
            {
                isDomino = false;
            }
        }
    }
    public void Reset()
    {
        isDomino = false;
        dominoCount = 0;
    }
}
