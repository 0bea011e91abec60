/*
 * Backs a settings screen. It fills a resolution dropdown from Screen.resolutions as "width x
 * height" and preselects the current size. It also exposes setters for volume, quality, fullscreen
 * and resolution to UI events.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class SettingsMenu : MonoBehaviour
{
    public AudioMixer audioMixer;

    public TMP_Dropdown resolutionDropdown;

    Resolution[] resolutions;
    
    void Start()
    {
        resolutions = Screen.resolutions;

        resolutionDropdown.ClearOptions();
         
        List<string> options = new List<string>();

        int nbResolutions = resolutions.Length;
        int currentResolutionIndex = 0;
        for (int i = 0; i < nbResolutions; i++)
        {
            string option = resolutions[i].width + " x " + resolutions[i].height;
            options.Add(option);

            // Matching is on size only, so when a size has several refresh rates the last match
            // wins, e.g. 1920 x 1080 at 60 and 144 Hz selects the later entry; with no match the
            // index stays 0.
            if (resolutions[i].width == Screen.currentResolution.width &&
                resolutions[i].height == Screen.currentResolution.height)
            {
                currentResolutionIndex = i;
            }
        }
        resolutionDropdown.AddOptions(options);

        resolutionDropdown.value = currentResolutionIndex;

        resolutionDropdown.RefreshShownValue();
    }
    
    public void SetVolume(float volume)
    {
        // Writes straight to the mixer parameter exposed as "MasterVolume".
        audioMixer.SetFloat("MasterVolume", volume);
    }

    public void SetQuality(int qualityIndex)
    {
        QualitySettings.SetQualityLevel(qualityIndex);
    }

    public void SetFullscreen(bool isFullscreen)
    {
        Screen.fullScreen = isFullscreen;
    }

    public void SetResolution(int resolutionIndex)
    {
        // Dropdown indices line up with resolutions because options were added in array order; the
        // current fullscreen state is kept.
        Resolution resolution = resolutions[resolutionIndex];
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
    }
}
