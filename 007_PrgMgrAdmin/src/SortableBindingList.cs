/*
 * Sorts in place by a column's property: ApplySortCore reorders the rows, records the sort that
 * the Core properties report and raises a Reset so bound grids redraw.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace PrgMgrAdmin
{
	/// <summary>
	/// A BindingList whose grid columns sort by the clicked column's property.
	/// </summary>
	public class SortableBindingList<T> : BindingList<T>
	{
		private bool isSorted;
		private ListSortDirection sortDirection;
		private PropertyDescriptor sortProperty;

		protected override bool SupportsSortingCore => true;
		protected override bool IsSortedCore => isSorted;
		protected override ListSortDirection SortDirectionCore => sortDirection;
		protected override PropertyDescriptor SortPropertyCore => sortProperty;

		protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
		{
			List<T> items = (List<T>)Items;
			items.Sort((a, b) =>
			{
				// Comparer<object>.Default compares through IComparable; negating it gives
				// descending order, so ids 2,1,3 become 3,2,1.
				int c = Comparer<object>.Default.Compare(prop.GetValue(a), prop.GetValue(b));
				return direction == ListSortDirection.Ascending ? c : -c;
			});
			sortProperty = prop;
			sortDirection = direction;
			isSorted = true;
			OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		protected override void RemoveSortCore()
		{
			// The rows keep their sorted order; only the reported sort state is cleared.
			isSorted = false;
			sortProperty = null;
		}
	}
}
