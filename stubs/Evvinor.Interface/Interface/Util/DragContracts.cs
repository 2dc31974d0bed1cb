// Stand-in for the Evvinor host's drag-and-drop contracts: where dragged data comes from, and a drop that registers files.
using System;
using System.Collections.Generic;
using Evvinor.Interface.Multimedia;

namespace Evvinor.Interface.Util
{
    public enum DragFromType
    {
        PC
    }

    public interface IDragInfoObject
    {
        DragFromType DragFrom { get; }

        EContentsType DragContentsType { get; }
    }

    public interface IDropCallBackObject
    {
        Action<IEnumerable<string>> FileRegisterCallback { get; set; }

        void DoDrop();
    }
}
