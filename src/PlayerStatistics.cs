/*
 * Tracks one player's health, speed, stamina, power and armor, and handles damage, death, healing
 * and stat bonuses. Start seeds base and current values, then replaces max health, speed and max
 * stamina from KeepStatistics; OnDestroy writes them back, together with the equipment. The base
 * values act as the reference for percentage bonuses and, doubled, as each stat's cap. LateUpdate
 * checks for death every frame. Die first uses an equipped totem; otherwise it drops gear and
 * plays the sequence that swaps the HUD for the end menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;

[RequireComponent(typeof(PlayerEquipment))]
public class PlayerStatistics : MonoBehaviour, ICharacterStatistics
{
    private double _playerHealth;
    private double _playerMaxHealth;
    private double _playerSpeed;
    private double _playerStamina;
    private double _playerMaxStamina;
    private double _playerPower;
    private double _playerArmor;

    private double _health;
    private double _speed;
    private double _stamina;
    private double _power;
    private double _armor;

    public bool loadable;

    private PlayerEquipment _playerEquipment;

    public Animator animator;
    private static readonly int isDeadHash = Animator.StringToHash("isDead");

    public Canvas endMenu;
    public Canvas HUD;
    public Canvas itemStats;

    public AudioSource music;
    private AudioSource gameMusic;
    public AudioSource audiosource;

    // Start is called before the first frame update
    private void Start()
    {
        StartCoroutine(Declaration.DeclarePlayer(gameObject));

        // Base values are health 100, speed 5, stamina 10, power 10 and armor 5.
        _health = 100;
        _speed = 5;
        _stamina = 10;
        _power = 10;
        _armor = 5;

        _playerHealth = _health;
        _playerMaxHealth = _health;
        _playerSpeed = _speed;
        _playerStamina = _stamina;
        _playerPower = _power;
        _playerArmor = _armor;

        // Heal must follow the load so that current health rises to the loaded maximum. Current
        // stamina keeps the base 10.
        LoadStatistics();
        Heal();
        _playerEquipment = gameObject.GetComponent<PlayerEquipment>();

        // animation
        animator = gameObject.GetComponent<Animator>();

        endMenu.gameObject.SetActive(false);
        HUD.gameObject.SetActive(true);
        itemStats.gameObject.SetActive(true);

        // Takes the first object tagged Music; with none, the indexing throws and Start stops
        // before loadable is set.
        gameMusic = GameObject.FindGameObjectsWithTag("Music")[0].gameObject.GetComponent<AudioSource>();

        loadable = true;
    }

    private void OnDestroy()
    {
        // Leaving the scene keeps this character's statistics and equipment for the next one.
        SaveStatistics();
        _playerEquipment.SaveEquipment();

        // A missing GameController or registry component raises a NullReferenceException, which is
        // caught and logged.
        try
        {
            GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>().RemovePlayer(this.gameObject);
        }
        catch (System.NullReferenceException)
        {
            Debug.LogWarning("PlayerStatistics: RemovePlayer failed...");
        }
    }

    private void LateUpdate()
    {
        // Die is called every frame while health is at or below 0, until a totem refills health or
        // the death sequence deactivates the object.
        if (_playerHealth <= 0)
        {
            Die();
        }

        // Holding G and pressing H restores full health.
        if (Input.GetKey("g") && Input.GetKeyDown("h"))
        {
            Heal();
        }

        if (SceneManager.GetActiveScene().name == "Combat final")
        {
            // In the scene named Combat final, the music source is looked up again every frame.
            gameMusic = GameObject.FindGameObjectsWithTag("Music")[0].gameObject.GetComponent<AudioSource>();
        }
    }

    public void Attack(GameObject target)
    {
        var character = target.GetComponent<ICharacterStatistics>();
        character.TakeDamage(GetPower());
    }

    public void TakeDamage(double attackPower)
    {
        // Armor is subtracted as a flat amount: 12 power against 5 armor deals 7, and power at or
        // below armor deals nothing.
        var trueDamage = attackPower - _playerArmor;

        if (trueDamage > 0)
        {
            _playerHealth -= trueDamage;
        }
    }

    public void Die()
    {
        // A totem revives the player once: it refills health, clears the totem flag, calls the
        // totem's Used, and skips the rest of the death handling.
        if (_playerEquipment.EquippedTotemStatus == true)
        {
            Heal();
            _playerEquipment.EquippedTotemStatus = false;
            _playerEquipment.equippedTotem.GetComponent<Totem>().Used(gameObject);
            Debug.Log(gameObject.name + " resurrected...");
            return;
        }
            
        Debug.Log(gameObject.name + " has died...");
        if (_playerEquipment.EquippedShieldStatus == true)
        {
           _playerEquipment.Unequip(_playerEquipment.equippedShield);
        }
        if (_playerEquipment.EquippedWeaponStatus == true)
        {
            _playerEquipment.Unequip(_playerEquipment.equippedWeapon);
        }
        _playerEquipment.DropBeltObjects();
        StartCoroutine(DieAnimation());
    }

    private IEnumerator DieAnimation()
    {
        // Without an animator, the sequence still waits and ends the round, but skips the
        // animation and the speed reset.
        if (animator != null)
        {
            _speed = 0;
            animator.SetBool(isDeadHash, true);
        }

        yield return new WaitForSeconds(1.2f);
        // Deactivating the player stops LateUpdate, which ends the repeated Die calls.
        transform.gameObject.SetActive(false);
        endMenu.gameObject.SetActive(true);
        HUD.gameObject.SetActive(false);
        itemStats.gameObject.SetActive(false);

        music.Play();
        gameMusic.Stop();
    }

    public void Heal()
    {
        _playerHealth = _playerMaxHealth;
    }

    public void Kill()
    {
        _playerHealth = 0;
    }

    public double GetHealth()
    {
        return _playerHealth;
    }

    public double GetMaxHealth()
    {
        return _playerMaxHealth;
    }

    public double GetLimitHealth()
    {
        // Each Limit getter returns twice the base value, which is the cap the bonus methods clamp
        // to; base health 100 caps at 200.
        return _health * 2;
    }

    public double GetSpeed()
    {
        return _playerSpeed;
    }

    public double GetLimitSpeed()
    {
        return _speed * 2;
    }

    public double GetStamina()
    {
        return _playerStamina;
    }

    public double GetMaxStamina()
    {
        return _playerMaxStamina;
    }

    public double GetLimitStamina()
    {
        return _stamina * 2;
    }

    public double GetPower()
    {
        return _playerPower;
    }

    public double GetLimitPower()
    {
        return _power * 2;
    }

    public double GetArmor()
    {
        return _playerArmor;
    }

    public double GetLimitArmor()
    {
        return _armor * 2;
    }

    public void ApplyBonusHealth(int percentage)
    {
        // The bonus is a percentage of base health, added to both current and max health. With 20
        // percent, 150/150 becomes 170/170, and both values are clamped to 200.
        _playerHealth = System.Math.Round(_playerHealth + ((_health * percentage) / 100), 3);
        _playerMaxHealth = System.Math.Round(_playerMaxHealth + ((_health * percentage) / 100), 3);

        if (_playerHealth > (_health * 2))
        {
            _playerHealth = (_health * 2);
        }

        if (_playerMaxHealth > (_health * 2))
        {
            _playerMaxHealth = (_health * 2);
        }

        audiosource.Play();
    }

    public void ApplyBonusSpeed(int percentage)
    {
        // The speed bonus is taken from base speed 5, so 10 percent adds 0.5; the result is
        // clamped at 10.
        _playerSpeed = System.Math.Round(_playerSpeed + ((_speed * percentage) / 100), 3);

        if (_playerSpeed > (_speed * 2))
        {
            _playerSpeed = (_speed * 2);
        }

        audiosource.Play();
    }

    public void ApplyBonusStamina(int percentage)
    {
        // The stamina bonus works like the health bonus, with base 10 and cap 20.
        _playerStamina = System.Math.Round(_playerStamina + ((_stamina * percentage) / 100), 3);
        _playerMaxStamina = System.Math.Round(_playerMaxStamina + ((_stamina * percentage) / 100), 3);

        if (_playerStamina > (_stamina * 2))
        {
            _playerStamina = (_stamina * 2);
        }

        if (_playerMaxStamina > (_stamina * 2))
        {
            _playerMaxStamina = (_stamina * 2);
        }

        audiosource.Play();
    }

    public void ApplyBonusPower(int percentage)
    {
        // Power and armor are recomputed from base rather than added to. A 50 percent bonus sets
        // power to 15 whatever earlier bonuses gave, and no cap is applied.
        _playerPower = System.Math.Round(_power + ((_power * percentage) / 100), 3);
    }

    public void ApplyBonusArmor(int percentage)
    {
        _playerArmor = System.Math.Round(_armor + ((_armor * percentage) / 100), 3);
    }

    internal void SaveStatistics()
    {
        // Only max health, speed and max stamina are kept per character; current health is
        // refilled by Heal after loading.
        var i = CharacterSelection.selectedCharacter;

        KeepStatistics.PlayerMaxHealth[i] = this.GetMaxHealth();
        KeepStatistics.PlayerSpeed[i] = this.GetSpeed();
        KeepStatistics.PlayerMaxStamina[i] = this.GetMaxStamina();
    }

    internal void LoadStatistics()
    {
        var i = CharacterSelection.selectedCharacter;

        this._playerMaxHealth = KeepStatistics.PlayerMaxHealth[i];
        this._playerSpeed = KeepStatistics.PlayerSpeed[i];
        this._playerMaxStamina = KeepStatistics.PlayerMaxStamina[i];

        Debug.Log("Loaded at " + i + ": H:" + this._playerMaxHealth + " , Sp:" + this._playerSpeed + " , St:" + this._playerMaxStamina);
    }
}
