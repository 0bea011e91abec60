/*
 * Mirrors an owning character's current and maximum health onto a Slider, with the owner found
 * through Utils.GetOwner.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    public Slider healthSlider;
    private ICharacterStatistics _player;

    void Start()
    {
        healthSlider = gameObject.GetComponent<Slider>();
        Utils.GetOwner.GetIndirectOwner(gameObject, ref _player);
        healthSlider.maxValue = _player.GetMaxHealth();
        healthSlider.value = _player.GetHealth();
    }

    public void Update()
    {
        // Max is refreshed before value because the Slider clamps value to its range.
        healthSlider.maxValue = _player.GetMaxHealth();
        healthSlider.value = _player.GetHealth();
    }
}
