/*
 * Places registered GameObjects in a grid centred on x = 0, with title rows spanning the grid
 * between sections. AddElement and InstantiateAndAddElement only record items in order, and
 * RepositeGrid sets their local positions. The list is created in Awake, so elements can only be
 * added after Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.Helpers
{
	public class CGGridWTitles : MonoBehaviour
	{
		private List<GridElement> _elements;
		public Vector2 cellSize;
		public int columns;
		public Vector2 titleSize;
		public float titleBottomSpace;



		private void Awake()	{
			_elements = new List<CGGridWTitles.GridElement>();
		}

		public void AddElement(GameObject go, bool title = false)	{
			GridElement e = new GridElement();
				e.item = go;
				e.isTitle = title;
			_elements.Add(e);
		}

		public void InstantiateAndAddElement(GameObject go, bool title = false)	{
			GameObject instance = GameObject.Instantiate(go, this.transform);
			instance.SetActive(true);
			
			AddElement(instance, title);
		}

		public void ClearAllObjects()	{
			// Only title objects are destroyed; other items stay in the hierarchy and are only
			// dropped from the list.
			foreach( var item in _elements )	{
				if( item.isTitle )	{
					GameObject.Destroy(item.item);
				}
			}
			_elements.Clear();
		}

		public void RepositeGrid()	{

			float px, py, posY, posX0, posX;
			posY = 0;
			posX = 0;
			// Centre x of the first column. For example, 3 columns of width 100 give -100, so the
			// columns sit at -100, 0 and 100.
			posX0 = cellSize.x / 2 - columns * cellSize.x / 2;
			for( int i = 0 ; i < _elements.Count ; i++ )	{
				// posX counts cells in the current section, so floor(posX / columns) is the row
				// index below the section top posY.
				py = posY - Mathf.Floor(posX / columns) * cellSize.y;
				if( _elements[i].isTitle )	{
					// A partly filled last row pushes the title down one more row.
					if( posX % columns != 0 )	{
						py -= cellSize.y;
					}
					// Integer division puts the title in the middle column, which is column 1 of
					// 3.
					px = posX0 + (columns/2) * cellSize.x;
					posX = 0;
					posY = py - titleSize.y - titleBottomSpace;
				} else {
					px = posX0 + (posX % columns) * cellSize.x;
					posX++;
				}
				_elements[i].position = new Vector3(px, py, 0);
			}
		}

		/// <summary>
		/// Internal class to store data about objects inside our grid
		/// </summary>
		private class GridElement	{
			public GameObject item;
			public bool isTitle;

			/// <summary>
			/// Each write moves the item at once by setting its localPosition.
			/// </summary>
			public Vector3 position	{
				set	{
					_pos = value;
					item.transform.localPosition = _pos;
				}
			}

			private Vector3 _pos;
		}



	}
}
