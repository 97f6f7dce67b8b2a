using UnityEngine;

namespace BoardKings.Utils.GUI
{
    /// <summary>
    /// An item of a list that the scroll snapper centres.
    /// </summary>
    public interface ISnappingListItem
    {
        int ItemIndex { get; }

        Transform transform { get; }
    }
}
