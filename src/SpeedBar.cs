/*
 * Shows the owner's current speed on a Slider every frame, with the maximum set only once from
 * GetLimitSpeed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SpeedBar : MonoBehaviour
{
    public Slider speedSlider;
    private ICharacterStatistics _player;

    void Start()
    {
        speedSlider = gameObject.GetComponent<Slider>();
        Utils.GetOwner.GetIndirectOwner(gameObject, ref _player);
        StartCoroutine(SetMax());
        // Until SetMax runs, this value is clamped to whatever maxValue the Slider already has.
        speedSlider.value = _player.GetSpeed();
    }

    // Update is called once per frame
    void Update()
    {
        speedSlider.value = _player.GetSpeed();
    }

    private IEnumerator SetMax()
    {
        // Waits for the end of the first frame before reading the limit; the maximum is not
        // refreshed after that.
        yield return new WaitForEndOfFrame();
        speedSlider.maxValue = _player.GetLimitSpeed();
    }
}
