/*
 * Shows a modal text window that fades in through the inherited CanvasGroup and fades out on Hide;
 * each Show overload builds on the one before. The widest overload adds a countdown: after the
 * fade-in, Coldown rewrites the text every frame with the seconds left. When the countdown ends,
 * it notifies the response object and hides the window. Coroutines are started and stopped by
 * name, so Show and Hide stop the ones they would otherwise race with.
 */
using UnityEngine;

using UI.ModalWindows;

using System.Collections;

using UnityEngine.UI;



public class TapAndHoldModalWindow : ModalWindowView

{
	public Text Description;

	public RectTransform WindowRectTransform;

	Image _fadeImage;

    float _delay, _fadeIn, _fadeOut, _coldownTime;

    string _defaultDescriptionText;
    ITapAndHoldTrigger _responseObject;



	/// <summary>
	/// Stops and resets any countdown, fade and response target from a previous showing, so a
	/// plain Show never runs the research countdown nor is hidden by an earlier fade-out.
	/// </summary>
	public void Show(string description, float delay, float fadeIn, float fadeOut, Vector2 size)
	{
		this.StopCoroutine("FadeIn");
		this.StopCoroutine("FadeOut");
		this.StopCoroutine("Coldown");
		// Resets the position so an earlier positioned Show does not carry over. The longer
		// overloads then set their own position.
		WindowRectTransform.anchoredPosition = this.OriginalPosition;
        _responseObject = null;
        _coldownTime = 0;

        _delay = 0.05f;

		_fadeIn = fadeIn;
		_fadeOut = fadeOut;

		// _fadeImage is only looked up by the positioned overload, so until that runs it is null
		// and this step is skipped.
		if (_fadeImage != null)
		{
			_fadeImage.enabled = true;
		}

		this.ContainerGameObject.SetActive(true);

		// The _NEWLINES_ marker becomes a blank line.
		string descriptionText = (description.Replace("_NEWLINES_", "\n\n"));
		this.Description.text = descriptionText;
        // Kept so that Coldown appends the countdown to the base text each frame, not to its own
        // previous output.
        _defaultDescriptionText = descriptionText;

		this.StartCoroutine("FadeIn");

        this.WindowRectTransform.sizeDelta = size;

		this.IsShowing = true;
	}
	public void Show(string description, float delay, float fadeIn, float fadeOut, Vector2 size, bool useFade, Vector2 position)
	{
		this.Show(description, delay, fadeIn, fadeOut, size);
		// Runs after the base Show, so it overrides that call's fade-image enabling and position.
		this._fadeImage = this.ContainerGameObject.GetComponent<Image>();
		this._fadeImage.enabled = useFade;
		this.WindowRectTransform.anchoredPosition = position;
	}
    public void Show(string description, float delay, float fadeIn, float fadeOut, Vector2 size, bool useFade, Vector2 position, float coldownTime, TextAnchor textAnchor, ITapAndHoldTrigger responseObject)
    {
        this.Show(description, delay, fadeIn, fadeOut, size, useFade, position);
        // Set after the base Show zeroed it. FadeIn reads _coldownTime only on a later frame, once
        // fully visible, so the value is already in place.
        _coldownTime = coldownTime;
        this.Description.alignment = textAnchor;
        _responseObject = responseObject;
    }
	
	
	public void Hide()
	{
		this.StopCoroutine("FadeIn");
        // Stopping the countdown here means a Hide called from outside never triggers
        // ReturnWhenHide.
        this.StopCoroutine("Coldown");
		this.StartCoroutine("FadeOut");
		this.IsShowing = false;
	}

	IEnumerator FadeIn()
	{
		yield return new WaitForSeconds(_delay);

		float currentFadeValue = 0.0f;

		// Alpha is elapsed time over _fadeIn; a 0.5 s fade reaches 0.5 after 0.25 s. The first
		// frame is fully transparent.
		while (this.CanvasGroup.alpha < 1)
		{
			this.CanvasGroup.alpha = currentFadeValue / _fadeIn;

			currentFadeValue += Time.deltaTime;

			yield return null;
		}

		this.CanvasGroup.alpha = 1.0f;

        if (_coldownTime > 0)
        {
            this.StartCoroutine("Coldown");
        }
    }

	IEnumerator FadeOut()
	{
		float currentFadeValue = _fadeOut;

		// Starts from full alpha whatever the current value, then falls linearly over _fadeOut
		// seconds.
		while (this.CanvasGroup.alpha > 0)
		{
			this.CanvasGroup.alpha = currentFadeValue/_fadeOut;

			currentFadeValue -= Time.deltaTime;

			yield return null;
		}

		this.CanvasGroup.alpha = 0;

		// The container is deactivated only after alpha reaches 0, so the fade stays visible.
		this.ContainerGameObject.SetActive(false);
	}

    IEnumerator Coldown()
    {
        float currentColdown = _coldownTime;

        // Subtracts before testing; with 3 s the floored text goes through 2, 1 and 0, and the
        // loop ends once the time is used up.
        while((currentColdown -= Time.deltaTime) > 0)
        {

            Description.text = _defaultDescriptionText + "\nResearch in: " + Mathf.Floor(currentColdown);

            yield return null;
        }

        // Only the widest overload sets a response object and a _coldownTime above 0, so only it
        // starts this coroutine.
        _responseObject.ReturnWhenHide();
        this.Hide();
    }
}
