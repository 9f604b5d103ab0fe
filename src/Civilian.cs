/*
 * Walks this character toward one of three targets once ParkingManager.iscivilianwalk is set,
 * picking the target by which of a, b or c is active: a leads to ToVehicle, b to ToVehicle1, c to
 * ToVehicle2. Within half a unit it idles, raises GameManager.gamewin, and on odd-numbered levels
 * removes itself. Each active selector runs its own block, so several can apply in one frame.
 */
using UnityEngine;

public class Civilian : MonoBehaviour
{
    private Animation anim;
    Vector3 newDir;
    [SerializeField]
    Transform ToVehicle;
    [SerializeField]
    Transform ToVehicle1;
    [SerializeField]
    Transform ToVehicle2;

    public GameObject a;
    public GameObject b;
    public GameObject c;
    /// <summary>
    /// Arrival radius in world units. The walk branch uses &gt;= and the arrival branch uses &lt;,
    /// so a distance of exactly 0.5 still walks.
    /// </summary>
    private float minimumdistance = 0.5f;

    void Start()
    {
        // Needs an Animation component holding clips named "maleWalk" and "maleIdle".
        anim = GetComponent<Animation>();
    }

    // Update is called once per frame
    void Update()
    {


        
        if (ParkingManager.iscivilianwalk)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }


            if (b.activeInHierarchy)
            {

                if (Vector3.Distance(transform.position, ToVehicle1.transform.position) >= minimumdistance)
                {
                    // Moves at 1.5 units per second and never overshoots the target.
                    transform.position = Vector3.MoveTowards(gameObject.transform.position, ToVehicle1.gameObject.transform.position, (Time.deltaTime) * 1.5f);
                    anim.Play("maleWalk");

                    var lookRotation = Quaternion.LookRotation(ToVehicle1.transform.position - this.gameObject.transform.position);
                    // Eases toward facing the target at rate 5 per second, then keeps only yaw so
                    // the body stays upright even when the target is higher or lower.
                    transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5); transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
                }
                else if (Vector3.Distance(transform.position, ToVehicle1.transform.position) < minimumdistance)
                {
                    anim.Play("maleIdle");

                    // Raised on each frame the character stands at the target; GameManager picks
                    // it up in its Update.
                    GameManager.gamewin = true;
                    // Odd levels remove the character on arrival, e.g. level 3 (3 % 2 = 1); on
                    // level 4 it stays and idles.
                    if (MainMenuManager.LevelSelected % 2 != 0)
                    {
                        Destroy(gameObject);
                    }
                }
            }


            // Same walk-and-arrive steps as above, toward ToVehicle.
            if (a.activeInHierarchy)
            {
                if (Vector3.Distance(transform.position, ToVehicle.transform.position) >= minimumdistance)
                {
                    transform.position = Vector3.MoveTowards(gameObject.transform.position, ToVehicle.gameObject.transform.position, (Time.deltaTime) * 1.5f);
                    anim.Play("maleWalk");
                    var lookRotation = Quaternion.LookRotation(ToVehicle.transform.position - this.gameObject.transform.position);
                    transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5); transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
                }
                else if (Vector3.Distance(transform.position, ToVehicle.transform.position) < minimumdistance)
                {
                    anim.Play("maleIdle");

                    GameManager.gamewin = true;
                    if (MainMenuManager.LevelSelected % 2 != 0)
                    {
                        Destroy(gameObject);
                    }
                }
            }

            // Same steps again, toward ToVehicle2.
            if (c.activeInHierarchy)
            {
                if (Vector3.Distance(transform.position, ToVehicle2.transform.position) >= minimumdistance)
                {
                    transform.position = Vector3.MoveTowards(gameObject.transform.position, ToVehicle2.gameObject.transform.position, (Time.deltaTime) * 1.5f);
                    anim.Play("maleWalk");
                    var lookRotation = Quaternion.LookRotation(ToVehicle2.transform.position - this.gameObject.transform.position);
                    transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5); transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
                }
                else if (Vector3.Distance(transform.position, ToVehicle2.transform.position) < minimumdistance)
                {
                    anim.Play("maleIdle");

                    GameManager.gamewin = true;
                    if (MainMenuManager.LevelSelected % 2 != 0)
                    {
                        Destroy(gameObject);
                    }
                }
            }

        }

    }
}
