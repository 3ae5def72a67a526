/*
 * Shows the control and quality settings from saved values and dims the quality slider while
 * automatic quality is on. Initialize copies the saved values into the controls and wires the
 * toggle, and the caller supplies the OK action through SetOnOk.
 */
using Cysatec.Core.SaveSystem;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

namespace RenvaTra.ViewCollections
{
	public class SettingsView : View
	{
		public Toggle invertToggle;
		public Slider sensitivitySlider;
		public Toggle automaticQualityToggle;
		public Slider qualitySlider;
		public CanvasGroup qualitySliderGroup;
		public Button okButton;

		protected override void OnValidation(RenvaTra.InCommon.OperationResultHandler resultHandler)
		{
			invertToggle = GetElement<Toggle>("*/Invert Toggle");
			sensitivitySlider = GetElement<Slider>("*/Sensitivity Slider/Slider");
			automaticQualityToggle = GetElement<Toggle>("*/Automatic Quality Toggle");
			qualitySlider = GetElement<Slider>("*/Quality Slider/Slider");
			qualitySliderGroup = GetElement<CanvasGroup>("*/Quality Slider");
			okButton = GetElement<Button>("*/OkButton");
			base.OnValidation(resultHandler);
		}

		public void Initialize(SaveDataSettings saveData)
		{
			invertToggle.isOn = saveData.invert;
			sensitivitySlider.value = saveData.sensitivity;
			automaticQualityToggle.isOn = saveData.automaticQuality;
			qualitySlider.value = saveData.quality;

			// Syncs the slider with the loaded toggle value; the listener is cleared and re-added
			// so that repeated calls leave a single handler.
			EnableQualitySlider(!this.automaticQualityToggle.isOn);
			this.automaticQualityToggle.onValueChanged.RemoveAllListeners();
			this.automaticQualityToggle.onValueChanged.AddListener(OnAutomaticQualityToggleValueChanged);
		}

		void OnAutomaticQualityToggleValueChanged(bool value)
		{
			EnableQualitySlider(value == false);
		}

		public void SetOnOk(UnityAction onOk)
		{
			okButton.onClick.RemoveAllListeners();
			okButton.onClick.AddListener(onOk);
		}

		public void EnableQualitySlider(bool enable)
		{
			// When disabled, the slider group is shown at 30% opacity and does not accept input.
			qualitySliderGroup.alpha = enable ? 1.0f : 0.3f;
			qualitySliderGroup.interactable = enable;
		}
	}
}
