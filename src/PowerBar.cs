using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PowerBar : MonoBehaviour
{
    public Slider powerSlider;
    private ICharacterStatistics _player;

    // Start is called before the first frame update
    void Start()
    {
        powerSlider = gameObject.GetComponent<Slider>();
        Utils.GetOwner.GetIndirectOwner(gameObject, ref _player);
        // The maximum is read only at end of frame. Until then the slider keeps its own maximum,
        // and a Slider clamps its value to that range.
        StartCoroutine(SetMax());
        powerSlider.value = _player.GetPower();
    }

    // Update is called once per frame
    void Update()
    {
        powerSlider.value = _player.GetPower();
    }

    private IEnumerator SetMax()
    {
        yield return new WaitForEndOfFrame();
        // The bar's maximum is the player's power limit, not a fixed value.
        powerSlider.maxValue = _player.GetLimitPower();
    }
}
