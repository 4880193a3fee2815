/*
 * Shows the route map. At start, stations and roads past the current scene are hidden, each
 * visible station button is wired to open a localized text page, and a coroutine starts moving a
 * position mark along the latest visible road. The mark's place on the road follows the background
 * progress percentage, mapped onto the road's child nodes by distance. Opening a station's text
 * locks console closing until a close input or a back click, and any console page change also
 * returns to the map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TrainConsoleMap : MonoBehaviour
{
	[SerializeField]
    private CanvasGroup _mapPage = null;
	[SerializeField]
	private CanvasGroup _textPage = null;

    [Space]
	[SerializeField]
	private TMPro.TextMeshProUGUI _textPageHeader = null;
	[SerializeField]
	private TMPro.TextMeshProUGUI _textPageText = null;

    [Space]
	[SerializeField]
	private Transform _roadsParent = null;
	[SerializeField]
	private Transform _buttonsParent = null;

    [Space]
    [SerializeField]
	private Transform _positionMark = null;


    private TrainConsolePanel _console;
    /// <summary>
    /// Set by BackClicked, polled by WhileNotMainPage and cleared by SetDefaultPage.
    /// </summary>
    private bool _backButtonClicked = false;

	private void Awake() {
		_console = GetComponentInParent<TrainConsolePanel>();
	}

	private void Start() {
		Button[] stations = GetButtons();
		Image[] roads = GetRoads();
		// Set default state
		DisableUnvisitedMap(stations, roads);

		// Runs after DisableUnvisitedMap, so the active check below leaves hidden stations without
		// listeners.
		AssignStationButtonsEvents(stations);

        StartCoroutine(CalculateMapPointPosition(roads));
	}

	private void OnEnable() {
		// The handler is subscribed only while this component is enabled, so page changes don't
		// reset a disabled map.
		_console.PageChanged += SetDefaultPage;
	}
	private void OnDisable() {
		_console.PageChanged -= SetDefaultPage;
	}

	private void DisableUnvisitedMap(Button[] stations, Image[] roads) {
		for (int i = 0; i < stations.Length; i++) {
			// Station names must parse as integers. A station is shown up to one past the current
			// scene: in scene 3, stations numbered up to 4 appear.
			stations[i].gameObject.SetActive(IsStationToShow(stations[i].name));
		}
		for (int i = 0; i < roads.Length; i++) {
			// Road names have the form "from-to", and a road is shown only when its start is below
			// the current scene: in scene 3, "2-3" appears but "3-4" does not.
			roads[i].gameObject.SetActive(IsRoadToShow(roads[i].name));
		}
	}

	private void AssignStationButtonsEvents(Button[] stations) {
		for (int i = 0; i < stations.Length; i++) {
			Button stationButton = stations[i];
			if(!stationButton.isActiveAndEnabled) {
				continue;
			}
			// stationButton is declared inside the loop body, so each listener captures its own
			// button and opens that station's text.
			stationButton.onClick.AddListener(() => {
				StationButtonClicked(stationButton.name);
			});
		}
	}

	private Vector3[] GetRoadNodes(Image[] roads) {
		// Takes the visible road whose start station (the number before '-') is highest, so
		// "10-11" comes after "2-3". Its child transforms, in order, are the path nodes. Throws if
		// no road is visible.
		Image currentRoad = roads.Where(r => r.gameObject.activeSelf).OrderBy(r => int.Parse(r.name.Split('-').First())).Last();
		List<Vector3> nodes = new List<Vector3>();
		foreach (Transform node in currentRoad.transform) {
			nodes.Add(node.position);
		}
		return nodes.ToArray();
	}

	private IEnumerator CalculateMapPointPosition(Image[] roads) {
		yield return null; // skip need time for active Gameobject search
		// Node positions are read only once the map is active in the hierarchy. The chosen road
		// needs at least two child nodes, since nodes[1] is read below.
		while (!gameObject.activeInHierarchy) {
			yield return null;
		}

		Vector3[] nodes = GetRoadNodes(roads);

		float mapLength = GetMapNodesLength(nodes);

		int nodeId = 1;
		Vector3 fromNode = nodes[0];
		Vector3 toNode = nodes[nodeId];

		// Each segment's share of the path is stored as a percentage. With segments 30 and 70
		// units long, the first takes 30% and trackedLengthInPercents starts at 30.
		float currentLengthInPercents = MapSegmentLengthInPercents(fromNode, toNode, mapLength);
		float trackedLengthInPercents = currentLengthInPercents;

		while (this.gameObject != null) {
			float currentPercent = GameManager.Background.PercentsPassed;

            if(currentPercent >= 100) {
                yield break;
            }

            // Moves on by at most one segment per frame. In the example, passing 30% moves to the
            // second segment and raises tracked to 100.
            if(currentPercent > trackedLengthInPercents) {
                if(nodes.Length <= nodeId + 1) {
                    yield break;
                }
                nodeId++;
                fromNode = toNode;
                toNode = nodes[nodeId];
                currentLengthInPercents = MapSegmentLengthInPercents(fromNode, toNode, mapLength);
                trackedLengthInPercents += currentLengthInPercents;
            }

            // passedDiff is the percentage at which the current segment starts. At 65% on the
            // second segment, passedDiff is 30, passedOnSegment is 35, and the lerp factor is
            // 35/70 = 0.5.
            float passedDiff = (trackedLengthInPercents - currentLengthInPercents);
            float passedOnSegment = currentPercent - passedDiff;

            // Vector3.Lerp clamps its factor to 0..1, so if progress gets more than one segment
            // ahead, the mark waits at the segment end while later frames catch up.
            Vector3 position = Vector3.Lerp(fromNode, toNode, passedOnSegment / currentLengthInPercents);

            _positionMark.position = position.OffsetY(4);

            yield return null;
        }
	}

	/// <summary>
	/// Adds up the distances between consecutive nodes, so the map length is measured along the
	/// path and not in a straight line.
	/// </summary>
	private float GetMapNodesLength(Vector3[] nodes) {
		float totalDistance = 0;
		Vector3 from = nodes[0];
		for (int i = 1; i < nodes.Length; i++)
		{
			totalDistance += Vector3.Distance(from, nodes[i]);
			from = nodes[i];
		}
		return totalDistance;
	}

	private float MapSegmentLengthInPercents(Vector3 from, Vector3 to, float totalLength) {
		float distance = Vector3.Distance(from, to);
		return (distance / totalLength) * 100f;
	}


	/// <summary>
	/// The localization keys are built from the station object's name, for example
	/// "TrainConsole/Station 4 Title" for a station named 4.
	/// </summary>
	private void StationButtonClicked(string callerName) {
		string titleId = "TrainConsole/Station " + callerName + " Title";
		string textId = "TrainConsole/Station " + callerName + " Text";

		_textPageHeader.text = I2.Loc.ScriptLocalization.Get(titleId);
		_textPageText.text = I2.Loc.ScriptLocalization.Get(textId);

		MyUI.SetCanvasState(_mapPage, false);
		MyUI.SetCanvasState(_textPage, true);
		StartCoroutine(WhileNotMainPage());
	}
	
    public void BackClicked() {
        _backButtonClicked = true;
    }

	private void SetDefaultPage() {
		_console.CloseLocked = false;
        _backButtonClicked = false;
		MyUI.SetCanvasState(_mapPage, true);
		MyUI.SetCanvasState(_textPage, false);
	}

	/// <summary>
	/// The loop ends on either a close input or a back click. SetDefaultPage then clears both the
	/// lock and the back flag for the next time.
	/// </summary>
	private IEnumerator WhileNotMainPage() {
		_console.CloseLocked = true;
		while(!GameManager.Input.CloseModal(false, false) && !_backButtonClicked) {
			yield return null;
		}
		yield return null;

        SetDefaultPage();
	}

	#region Utils

	/// <summary>
	/// Children without an Image are logged and skipped, so the returned array can be shorter than
	/// the child count.
	/// </summary>
	public Image[] GetRoads() {
		List<Image> result = new List<Image>();
		foreach (Transform road in _roadsParent)
		{
			Image imageRoad = road.GetComponent<Image>();
			if(imageRoad != null) {
				result.Add(imageRoad);
			} else {
				Debug.LogError(road.name + " is not an image");
			}
		}
		return result.ToArray();
	}

	/// <summary>
	/// Children without a Button are logged and skipped in the same way as in GetRoads.
	/// </summary>
	public Button[] GetButtons() {
		List<Button> result = new List<Button>();
		foreach (Transform button in _buttonsParent)
		{
			Button buttonElem = button.GetComponent<Button>();
			if(buttonElem != null) {
				result.Add(buttonElem);
			} else {
				Debug.LogError(button.name + " is not a button");
			}
		}
		return result.ToArray();
	}

	public bool IsRoadToShow(string roadName) {
		int fromLocationIndex = int.Parse(roadName.Split('-').First());
		return fromLocationIndex < SceneControlManager.CurrentSceneNumber;
	}
	public bool IsStationToShow(string stationName) {
		int stationIndex = int.Parse(stationName);
		return stationIndex <= SceneControlManager.CurrentSceneNumber +1;
	}
	#endregion
}
