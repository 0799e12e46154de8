/*
 * Maps a slider to the quality level. Awake sets the slider to the current level, Start labels the
 * handle with the matching name, and ending a drag applies the slider's level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SettingsController : MonoBehaviour, IEndDragHandler {

    private Slider m_Slider;
    public GameObject settingNamePanel;
    public Text m_SettingName;
    public string[] settingNames = new string[6];

    void Awake() {
        m_Slider = GetComponent<Slider>();
        m_Slider.value = QualitySettings.GetQualityLevel();
        m_SettingName = settingNamePanel.GetComponentInChildren<Text>(true);
    }
    // Use this for initialization
    void Start () {
        SetNameTag();
	}

    public void SetQualitySetting(int i) {
        // Only changes quality when the level actually differs.
        if (QualitySettings.GetQualityLevel() != i) {
            QualitySettings.SetQualityLevel(i);
        }
    }

    public void SetNameTag() {
        // settingNames is indexed by the slider value, so it needs an entry for every value the
        // slider can take.
        m_SettingName.text = settingNames[(int)m_Slider.value];
        // Keeps the label 25 units above the handle.
        settingNamePanel.transform.position = m_Slider.handleRect.position + (Vector3.up * 25);
    }

    public void OnEndDrag(PointerEventData eventData){
        try {
            SetQualitySetting((int)m_Slider.value);
        } catch (System.IndexOutOfRangeException) {
            Debug.Log("Invalid quality Setting");
        }
    }
}
