/*
 * Modal message popup. Show fades in a half-transparent backdrop, slides the panel down into place
 * with DOTween and stores the close and OK callbacks. Each button handler hides the popup before
 * invoking its callback.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PopupController : MonoBehaviour 
{
	public Text Message;
	public RectTransform Panel;
	public Image Background;
	public GameObject CancelButton;

	private Action _onClose;
	private Action _onOk;

	void Awake()
	{
		Hide();
	}

	public void Show(string message, Action onClose = null, Action onOk = null)
	{
		Background.color = new Color(0f, 0f, 0f, 0f);
		Background.DOColor(new Color(0f, 0f, 0f, 0.5f), 1).Play();
		Panel.anchoredPosition = new Vector2(0f, 1000f);
		Panel.DOAnchorPos(Vector2.zero, 0.5f).SetEase(Ease.OutBack).Play();
		// The cancel button appears only when an OK action is given.
		CancelButton.SetActive(onOk != null);
		gameObject.SetActive(true);
		Message.text = message;
		_onClose = onClose;
		_onOk = onOk;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnCloseClick()
	{
		Hide();
		if (_onClose != null)
		{
			_onClose();
		}
	}

	/// <summary>
	/// With no OK callback, this button falls back to the close callback, so a plain message popup
	/// closes the same way from either button.
	/// </summary>
	public void OnOkClick()
	{
		Hide();
		if (_onOk != null)
		{
			_onOk();
		}
		else if (_onClose != null)
		{
			_onClose();
		}
	}
}
