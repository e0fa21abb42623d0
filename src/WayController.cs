/*
 * Draws a UI line from a start point to a connected city by stretching a rect 20 units wide along
 * the distance and rotating it toward the city. SetViewState then shows a plain line, an arrow or
 * nothing, based on the two cities' state.
 */
using UnityEngine;

public class WayController : MonoBehaviour 
{
	private CityInfoController _connection;
	public GameObject Normal;
	public GameObject Arrow;

	public void Init(Vector3 start, CityInfoController connection)
	{
		_connection = connection;
		
		Vector3 cityPosition = _connection.transform.position; 
		RectTransform rectTransorm = GetComponent<RectTransform>();
		rectTransorm.anchorMax = new Vector2(0.5f, 0.5f);
		rectTransorm.anchorMin = new Vector2(0.5f, 0.5f);
		rectTransorm.pivot = new Vector2(0.5f, 0f);
		// Dividing by the parent's world scale turns the world distance into local units.
		rectTransorm.sizeDelta = new Vector2(20f, (cityPosition - start).magnitude / rectTransorm.parent.lossyScale.x);
		rectTransorm.localScale = Vector3.one;
		rectTransorm.position = start;
		// With the pivot at bottom center, the rect points up at zero rotation, hence the 90
		// degree offset: a city straight to the right gives 0 - 90 = -90.
		float angle = Mathf.Atan2(cityPosition.y - start.y, cityPosition.x - start.x) * Mathf.Rad2Deg - 90f;
		rectTransorm.eulerAngles = new Vector3(0f, 0f, angle);
	}

	public CityInfoController GetConnection()
	{
		return _connection;
	}

	public void SetViewState(CityInfoController from)
	{
		Normal.SetActive(false);
		Arrow.SetActive(false);

		if (from.IsCurrent() && GetConnection().IsSelected()) Arrow.SetActive(true);
		else if (from.IsSelected() && GetConnection().IsCurrent()) {}
		else Normal.SetActive(true);
	}
}
