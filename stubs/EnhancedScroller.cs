// Working replacement for the EnhancedScroller plug-in, which can't be had here. There is no
// viewport: every row is on show, made by the delegate in order.
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller {

	public interface IEnhancedScrollerDelegate {
		int GetNumberOfCells (EnhancedScroller scroller);
		float GetCellViewSize (EnhancedScroller scroller, int dataIndex);
		EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex);
	}

	public class EnhancedScrollerCellView : MonoBehaviour {
		public virtual void RefreshCellView () {
		}
	}

	public class EnhancedScroller : MonoBehaviour {
		public IEnhancedScrollerDelegate Delegate;

		/// <summary>
		/// The rows on show, in order, and their height.
		/// </summary>
		public List<EnhancedScrollerCellView> activeCellViews = new List<EnhancedScrollerCellView> ();
		public float ScrollSize;

		List<EnhancedScrollerCellView> recycled = new List<EnhancedScrollerCellView> ();

		/// <summary>
		/// Recycles the rows on show and has the delegate make every row.
		/// </summary>
		public void ReloadData () {
			recycled.AddRange (activeCellViews);
			activeCellViews.Clear ();
			ScrollSize = 0;
			for (int i = 0; i < Delegate.GetNumberOfCells (this); i++) {
				ScrollSize += Delegate.GetCellViewSize (this, i);
				activeCellViews.Add (Delegate.GetCellView (this, i, i));
			}
		}

		public void RefreshActiveCellViews () {
			foreach (EnhancedScrollerCellView cellView in activeCellViews) {
				cellView.RefreshCellView ();
			}
		}

		/// <summary>
		/// Hands back a recycled row, else a new copy of the prefab.
		/// </summary>
		public EnhancedScrollerCellView GetCellView (EnhancedScrollerCellView cellPrefab) {
			if (recycled.Count == 0) {
				return Instantiate (cellPrefab);
			}
			EnhancedScrollerCellView cellView = recycled [0];
			recycled.RemoveAt (0);
			return cellView;
		}
	}
}
