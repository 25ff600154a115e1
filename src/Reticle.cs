/*
 * Shows the reticle sprite chosen by the saved Reticle preference and fades its alpha when the
 * pointer is over something.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Reticle : MonoBehaviour
{
	public List<Sprite> sprites = new List<Sprite>();
	Image image;
	Coroutine colorCo;

	private void Awake()
	{
		image = GetComponent<Image>();
	}

	void Start()
	{
		// GetInt returns 0 when the key is unset, so the first sprite is the default.
		ChangeReticle(PlayerPrefs.GetInt("Reticle"));
	}

	public void ChangeReticle(int which)
	{
		image.sprite = sprites[which];
	}

	public void ColorReticleForMouseOver(bool which)
	{
		// Stopping the running fade first keeps two coroutines from writing the colour at once.
		if(colorCo != null) StopCoroutine(colorCo);
		if(which)
		{
			colorCo = StartCoroutine(SwitchColor(new Color(0f, 0f, 0f, 0.5f), 0.25f));
		}
		else
		{
			colorCo = StartCoroutine(SwitchColor(new Color(0f, 0f, 0f, 0.2f), 0.25f));
		}
	}

	IEnumerator SwitchColor(Color endColor, float dur)
	{
		Color startColor = image.color;
		for(float t = 0f; t < dur; t += Time.deltaTime)
		{
			image.color = Color.Lerp(startColor, endColor, t/dur);
			yield return null;
		}
		image.color = endColor;
	}
}
