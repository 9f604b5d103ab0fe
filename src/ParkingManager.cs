using UnityEngine;

/// <summary>
/// The parking zone. When the bus enters it, the fade image shows and the passenger starts to walk.
/// </summary>
public class ParkingManager : MonoBehaviour
{
    public static bool iscivilianwalk;
    public static ParkingManager Instance;
    public GameObject fadeimage;

    void Awake()
    {
        Instance = this;
        // The flag is static, so a reloaded level would otherwise start with the passenger walking.
        iscivilianwalk = false;
    }

    void OnTriggerEnter(Collider other)
    {
        fadeimage.SetActive(true);
        iscivilianwalk = true;
    }
}
