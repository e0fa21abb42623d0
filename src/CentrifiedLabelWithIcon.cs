/*
 * Lays out a Text label and an Image icon side by side inside this RectTransform, aligned left,
 * centre or right, with Spacing between them, and optionally places and fills a background image.
 * The layout is polled: Awake schedules SetSizes every 0.05 s, and SetSizes recomputes only when
 * the label text or the container width has changed. The context-menu entry forces a recompute by
 * clearing the cached text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CentrifiedLabelWithIcon : MonoBehaviour
{
    public enum AlignmentType
    {
        Left,
        Center,
        Right
    }

    public AlignmentType Alignment = AlignmentType.Center;
    public bool IconAtRight = true;
    public Text Label;
    public Image Icon;
    public RectTransform Bg;
    public int Spacing = 5;

    private void Awake()
    {
        InvokeRepeating("SetSizes", 0.01f, 0.05f);
    }

    private string _resizedText;

    [ContextMenu("Set Sizes")]
    private void DoSize()
    {
        _resizedText = null;
        SetSizes();
    }

    private float _rtLastWidth;
    private RectTransform _rt;
    private RectTransform _labelRt;
    private RectTransform _iconRt;

    private void SetSizes()
    {
        // Nothing to redo when both the text and the width match the last run; a null _rt means no
        // layout has been done yet.
        if (_resizedText == Label.text && _rt != null)
        {
            if (Mathf.Approximately(_rtLastWidth, _rt.sizeDelta.x))
            {
                return;
            }
        }

        _resizedText = Label.text;
        _labelRt = InitRectTransform(_labelRt, Label);
        _iconRt = InitRectTransform(_iconRt, Icon);
        _rt = InitRectTransform(_rt, this);

        // Both children are anchored to the left edge, stretched vertically, with the pivot at
        // left-middle, so anchoredPosition.x is the offset from the container's left edge.
        _labelRt.anchorMin = _iconRt.anchorMin = new Vector2(0, 0);
        _labelRt.anchorMax = _iconRt.anchorMax = new Vector2(0, 1);
        _labelRt.pivot = _iconRt.pivot = new Vector2(0, 0.5f);

        float labelWidth = Label.preferredWidth;
        float iconWidth = _iconRt.sizeDelta.x;
        float rtWidth = _rt.sizeDelta.x;
        _rtLastWidth = rtWidth;

        float startX = 0;
        switch (Alignment)
        {
            case AlignmentType.Left:
                startX = 0;
                break;
            case AlignmentType.Center:
                // Example: container 200, label 80, icon 20, spacing 5 gives a group 105 wide, so
                // startX = 100 - 52.5 = 47.5.
                startX = _rt.sizeDelta.x / 2 - (labelWidth + iconWidth + Spacing) / 2;
                break;
            case AlignmentType.Right:
                startX = _rt.sizeDelta.x - (labelWidth + iconWidth + Spacing);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        if (IconAtRight)
        {
            _labelRt.anchoredPosition = new Vector2(startX, _labelRt.anchoredPosition.y);
            _iconRt.anchoredPosition =
                new Vector2(startX + labelWidth + Spacing, _iconRt.anchoredPosition.y);
        }
        else
        {
            _labelRt.anchoredPosition = new Vector2(startX + iconWidth + Spacing, _labelRt.anchoredPosition.y);
            _iconRt.anchoredPosition =
                new Vector2(startX, _iconRt.anchoredPosition.y);
        }


        if (Bg != null)
        {
            Bg.anchoredPosition =
                new Vector2(startX + iconWidth + Spacing * 3 + labelWidth, _labelRt.anchoredPosition.y);
            // Fill amount = (label width + 3 × Spacing + 30 + label x) / Bg width, so the fill
            // grows with both the text length and its offset.
            Bg.GetComponent<Image>().fillAmount = (labelWidth + Spacing * 3 + 30) / Bg.sizeDelta.x + _labelRt.anchoredPosition.x / Bg.sizeDelta.x;
        }
    }

    /// <summary>
    /// Looks up the RectTransform only when none is cached yet, so each lookup happens once.
    /// </summary>
    private RectTransform InitRectTransform(RectTransform rt, Component component)
    {
        if (rt == null)
        {
            rt = component.GetComponent<RectTransform>();
        }

        return rt;
    }
}
