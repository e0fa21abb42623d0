/*
 * Fades this object's Image to transparent white over one second and back, looping forever.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StopAnimation : MonoBehaviour
{
    private void Start()
    {
        var image = GetComponent<Image>();
        image.DOColor(new Color(1f, 1f, 1f, 0f), 1f).SetLoops(-1, LoopType.Yoyo).Play();
    }
}
