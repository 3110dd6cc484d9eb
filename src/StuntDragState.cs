/// <summary>
/// Where a shop stunt button is: nowhere, in a cell, or dragged from the list or a cell.
/// </summary>
public enum StuntDragState
{
	none,
	seted_to_cell,
	draged_from_list,
	draged_from_cell
}
