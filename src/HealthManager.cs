/*
 * Tracks vehicle health from collision damage and wrecks the vehicle once when health runs out.
 * OnDemageReceiver scales the impact by _healthDemageFactor and updates the health bar and
 * particle emission. At zero or below, playerDeath empties the bar, and explodeMobile hides parts,
 * mutes audio and blasts the body and tires apart. A second later GameManager.gameover is raised,
 * and GameManager shows the lose panel.
 */
using UnityEngine;

public class HealthManager : MonoBehaviour
{
    [SerializeField]
    Transform _healthSprite;

    [SerializeField]
    float _maxHealth;

    [SerializeField]
    GameObject _carBody;

    [SerializeField]
    GameObject[] _tires;

    [SerializeField]
    CameraShake _localCameraShake;

    [SerializeField]
    float _healthDemageFactor = 0.5f;

    [SerializeField]
    ParticleSystem _localParticleSystem;

    [SerializeField]
    GameObject _oilExplosion;

    [SerializeField]
    float _mobileBodyExplosionForce;

    [SerializeField]
    GameObject _exaust;
    Rigidbody _localRigidbody;
    GameObject _audioSource;
    public GameObject a;
    public GameObject b;
    public GameObject c;
    public GameObject d;
    public GameObject e;
    public GameObject f;
    public GameObject g;
    public GameObject h;
    public GameObject i;
    public GameObject j;
    public GameObject k;
    public GameObject l;

    float _currentHealth;
    bool _death;

    // Use this for initialization
    void Start()
    {

        _currentHealth = _maxHealth;
        // Needs a scene object named "All Audio Sources"; muteAllSources mutes every AudioSource
        // under it.
        _audioSource = GameObject.Find("All Audio Sources");
        _localRigidbody = GetComponent<Rigidbody>();

    }

    public void OnDemageReceiver(float _collisionMagnitude)
    {
        // Ignored once health is gone or the wreck has happened, so the explosion runs only once.
        if (_currentHealth > 0.0f && !_death)
        {
            // E.g. a magnitude of 40 at factor 0.5 deals 20, which leaves 80 of 100 health.
            float _calculatedDemage = _collisionMagnitude * _healthDemageFactor;

            _currentHealth -= _calculatedDemage;
            if (_currentHealth <= 0)
            {
                playerDeath();
            }
            else
            {
                setHealth(_currentHealth, _maxHealth);
            }
        }
    }

    void playerDeath(){
        setHealth(0, _maxHealth);

        explodeMobile();
        _death = true;

        // The lose flow starts one second of scaled time after the explosion.
        Invoke("gameManagerCall", 1.0f);


    }

    void gameManagerCall()
    {
        GameManager.gameover = true;
    }

    void explodeMobile(){
        muteAllSources();
        a.SetActive(false);
        b.SetActive(false);
        c.SetActive(false);
        d.SetActive(false);
        e.SetActive(false);
        f.SetActive(false);
        g.SetActive(false);
        h.SetActive(false);
        i.SetActive(false);
        j.SetActive(false);
        k.SetActive(false);
        l.SetActive(false);
        _exaust.SetActive(false);
        // Freezes the vehicle's own body so only the new body and tire rigidbodies move.
        _localRigidbody.isKinematic = true;
        _localRigidbody.useGravity = false;

        // The body and tires get fresh rigidbodies and box colliders so physics throws them: the
        // body along the explosion's up axis, each tire along its own negative right.
        Rigidbody _localBodyRigidbody =_carBody.AddComponent<Rigidbody>();
        _oilExplosion.SetActive(true);
        _localBodyRigidbody.AddForce (_oilExplosion.transform.up * _mobileBodyExplosionForce,ForceMode.Impulse);

        foreach(GameObject _localGameObject in _tires){
            Rigidbody _localTireRigidBody =_localGameObject.AddComponent<Rigidbody>();
            _localTireRigidBody.AddForce(-_localGameObject.transform.right * _mobileBodyExplosionForce ,ForceMode.Impulse);
            _localGameObject.layer = 10;
            _localGameObject.AddComponent<BoxCollider>();
        }

        // Full-strength shake, counting down from 1.0 by the camera's decay.
        _localCameraShake.shakeCamera(1.0f);
        _carBody.AddComponent<BoxCollider>();
        _carBody.layer = 10;
    }

    void muteAllSources()
    {
        AudioSource[] _allsources = _audioSource.GetComponentsInChildren<AudioSource>();
        foreach(AudioSource _localSource in _allsources)
        {
            _localSource.mute = true;
        }
    }
    void setHealth (float _localCurrentHealth , float _localMaxHealth)
    {
        // E.g. 80 of 100 gives a bar width of 0.8, and 0.2 goes to DNormalizeValue with bounds 0
        // and 20 to set the emission rate.
        float _CalculatedHealth = _localCurrentHealth / _localMaxHealth;
        float _inverseHealth = 1 - _CalculatedHealth;
        _localParticleSystem.emissionRate = StandardFunctions.DNormalizeValue(_inverseHealth, 0, 20);
        _healthSprite.localScale = new Vector3(_CalculatedHealth, 1f, 1f);
    }

    void OnGUI()
    {
    }
}
