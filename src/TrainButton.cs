/*
 * Each time the object is enabled, shows the logo of the injected player's current train.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TrainButton : MonoBehaviour
{
    [Inject] private PlayerData _player;

    private void OnEnable()
    {
        var image = GetComponent<Image>();
        image.sprite = _player.GetCurrentTrain().Logo;
    }
}
