/*
 * Mirrors the owning player's armor in a slider every frame. The owner is filled in by
 * GetOwner.GetIndirectOwner, and the slider's maximum is set from the armor limit a frame later.
 */
using System.Collections;
using Utils;
using UnityEngine;
using UnityEngine.UI;

public class ArmorBar : MonoBehaviour
{
  public Slider armorSlider;
  private ICharacterStatistics _player;

  private void Start()
  {
    // Jauge
    armorSlider = gameObject.GetComponent<Slider>();
    
    // Data Player
    GetOwner.GetIndirectOwner(gameObject, ref _player);
    StartCoroutine(SetMax());
    
    // Input
    armorSlider.value = _player.GetArmor();
  }
  
  void Update()
  {
    // Input
    armorSlider.value = _player.GetArmor();
  }

  private IEnumerator SetMax()
  {
    // The limit is read at the end of the first frame rather than in Start.
    yield return new WaitForEndOfFrame();
    armorSlider.maxValue = _player.GetLimitArmor();
  }
}
