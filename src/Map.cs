/*
 * Holds serialized references to the map's scroll layers and a static table of panel
 * configurations, each a height paired with a list of gradation color strings. The table has a
 * single entry of height 1000, and Update does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Map : MonoBehaviour
{
	[SerializeField] private RectTransform scrollContent;
	[SerializeField] private RectTransform distantView;
	[SerializeField] private RectTransform closeView;
	[SerializeField] private RectTransform gridView;

	static readonly float BOTTOM_MARGIN = 30f;
	
	public struct MapPanelConfig
	{
		public float height;
		public List<string> gradation;
	}
	
	static readonly List<MapPanelConfig> mapPanelConfigs = new List<MapPanelConfig>()
	{
		new MapPanelConfig
		{
			height = 1000,
			gradation = new List<string>()
			{
				"2b8b6b", "d1c266", "f85808"
			}
		},
	};

	private void Update()
	{
		
	}
}
