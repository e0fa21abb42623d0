/*
 * Represents one city marker on a map. Init fills the texts from a CityInfo, places the marker,
 * and works out whether the city is the current one, is connected to the current city by name, and
 * is unlocked by the player's experience. CheckButtonStyle turns those flags, plus the selection
 * flag, into visible overlays, labels, icon and button interactivity, then passes itself to each
 * road drawn from this city. GenerateWays builds those WayController roads through the DI
 * container toward connected controllers, and OnChoose reports clicks through one of two callbacks
 * given to Init.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel;
using Zenject;

public class CityInfoController : MonoBehaviour
{
    public string CityId;
    public Text Title;
    public Text Title2;
    public Text Stations;
    public Text Passengers;
    public Text UnlockText;
    public GameObject Selected;
    public GameObject Current;
    public GameObject Disabled;
    
    public GameObject Label;
    public GameObject LabelDisabled;

    [Inject] private CitiesCollection _collection;
    [Inject] private DiContainer _container;
    [Inject] private PlayerData _player;

    private WayController[] _ways;

    private CityInfo _info;

    private Button _button;
    private Image _icon;

    private System.Action<CityInfoController> _onChoose;
    private System.Action<CityInfoController> _onLockedChoose;
    private bool _isConnectedWithCurrent;
    private bool _isAvailable;
    private bool _isCurrent;
    private bool _isSelected;
    private RectTransform _rectTransform;

    public Color ExperienceColorGood;
    public Color ExperienceColorBad;

    private CityInfo _current;
    

    public bool IsCurrent()
    {
        return _isCurrent;
    }

    public bool IsSelected()
    {
        return _isSelected;
    }

    public void Init(CityInfo info, System.Action<CityInfoController> onChoose, System.Action<CityInfoController> onLockedChoose, CityInfo current,
        Vector2 offset)
    {
        StopAllCoroutines();
        _icon = GetComponent<Image>();
        
        _onChoose = onChoose;
        _onLockedChoose = onLockedChoose;
        _info = info;
        _current = current;

        Title.text = Localizator.s(info.Title);
        Title2.text = Localizator.s(info.Title);
        Stations.text = info.StationsAtWay.ToString();
        Passengers.text = info.Passengers.ToString();
        // Connection is found by comparing the names in ConnectedWith with the current city's
        // Title.
        _isConnectedWithCurrent = IsConnectedWithCity(current);
        
        _isCurrent = _info.Equals(current);
        _isAvailable = _player.GetExperience() >= info.ExperienceRequired;
        _isSelected = false;
        
        CheckButtonStyle();
        
        _rectTransform = GetComponent<RectTransform>();
        _rectTransform.localScale = Vector3.one;
        // The map position from CityInfo is shifted by the caller's offset.
        _rectTransform.localPosition = _info.PositionAtMap + offset;
    }

    /// <summary>
    /// Only stores the flag; the view changes when CheckButtonStyle runs next.
    /// </summary>
    public void Select(bool selected = true)
    {
        _isSelected = selected;
    }

    public CityInfo GetCityInfo()
    {
        return _info;
    }

    public string[] GetConnectedCities()
    {
        return _info.ConnectedWith;
    }

    public void OnChoose()
    {
        // Unlocked and connected cities go to onChoose, and unlocked but unconnected ones go to
        // onLockedChoose; cities below the experience requirement do nothing. Either callback may
        // be null.
        if (_isAvailable && _isConnectedWithCurrent)
        {
            _onChoose?.Invoke(this);
        }
        else if (_isAvailable && !_isConnectedWithCurrent)
        {
            _onLockedChoose?.Invoke(this);
        }
    }


    public void GenerateWays(Transform waysParent, CityInfoController[] connectedControllers)
    {
        // Ways are rebuilt only when the count of connected controllers differs from the existing
        // count; with an equal count the existing objects are kept.
        if (_ways != null && _ways.Length == connectedControllers.Length)
            return;

        if (_ways != null)
        {
            for (var i = 0; i < _ways.Length; i++)
            {
                Destroy(_ways[i].gameObject);
            }
        }

        _ways = new WayController[connectedControllers.Length];
        for (int i = 0; i < _ways.Length; i++)
        {
            // Each way comes from the DI container, is parented under waysParent, and is given
            // this city's world position and its target controller.
            WayController way = _container.Resolve<WayController>();
            way.transform.SetParent(waysParent);
            way.Init(transform.position, connectedControllers[i]);
            _ways[i] = way;
        }

        // Restyles so that newly created ways receive the current view state.
        CheckButtonStyle();
    }

    /// <summary>
    /// Fetches the Button once and caches it.
    /// </summary>
    private Button GetButton()
    {
        return _button ?? (_button = GetComponent<Button>());
    }

    /// <summary>
    /// Priority: the current city comes first; next, a connected city lacking experience, which
    /// shows the "gain" text with the required experience; next, other unconnected cases; otherwise
    /// a reachable city, whose selected overlay follows _isSelected and which stops being clickable
    /// once selected.
    /// </summary>
    public void CheckButtonStyle()
    {
        LabelDisabled.SetActive(false);
        
        if (_isCurrent)
        {
            _icon.enabled = true;
            Current.SetActive(true);
            Disabled.SetActive(false);
            Selected.SetActive(false);
            GetButton().interactable = false;
            Label.SetActive(true);
        }
        else if (!_isConnectedWithCurrent || !_isAvailable)
        {
            if (_isConnectedWithCurrent && !_isAvailable)
            {
                _icon.enabled = false;
                Current.SetActive(false);
                Disabled.SetActive(true);
                Selected.SetActive(false);
                GetButton().interactable = false;
                Label.SetActive(false);
                
                LabelDisabled.SetActive(true);
                UnlockText.text = string.Format(Localizator.s("gain"), _info.ExperienceRequired);
            }
            else
            {
                // Unconnected here: an unlocked city keeps its icon and stays clickable (leading
                // to onLockedChoose), while a city that is also locked is shown as disabled.
                _icon.enabled = _isAvailable;
                Current.SetActive(false);
                Disabled.SetActive(!_isAvailable);
                Selected.SetActive(false);
                GetButton().interactable = _isAvailable;
                Label.SetActive(_isConnectedWithCurrent);
            }
        }
        else
        {
            _icon.enabled = true;
            Current.SetActive(false);
            Disabled.SetActive(false);
            Selected.SetActive(_isSelected);
            GetButton().interactable = !_isSelected;
            
            Label.SetActive(true);
        }

        if (_ways != null)
        {
            for (int i = 0; i < _ways.Length; i++)
            {
                _ways[i].SetViewState(this);
            }
        }
    }

    /// <summary>
    /// Returns false when ConnectedWith is null; city itself must not be null, since its Title is
    /// read.
    /// </summary>
    private bool IsConnectedWithCity(CityInfo city)
    {
        if (_info.ConnectedWith != null)
        {
            for (int i = 0; i < _info.ConnectedWith.Length; i++)
            {
                if (_info.ConnectedWith[i].Equals(city.Title))
                    return true;
            }
        }

        return false;
    }
}
