/*
 * Tracks the owner's stamina on a Slider, updating the value every frame and the maximum only
 * once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StaminaBar : MonoBehaviour
{
    public Slider staminaSlider;
    private ICharacterStatistics _player;

    void Start()
    {
        staminaSlider = gameObject.GetComponent<Slider>();
        Utils.GetOwner.GetIndirectOwner(gameObject, ref _player);
        StartCoroutine(SetMax());
        // The Slider clamps this first value to its existing maxValue until SetMax has run at the
        // end of the frame.
        staminaSlider.value = _player.GetStamina();
    }

    // Update is called once per frame
    void Update()
    {
        staminaSlider.value = _player.GetStamina();
    }

    private IEnumerator SetMax()
    {
        yield return new WaitForEndOfFrame();
        // Read once after one frame, so later changes to the limit don't reach the bar.
        staminaSlider.maxValue = _player.GetLimitStamina();
    }
}
