/*
 * Helpers for podcast drag and drop built on the GongSolutions WPF DragDrop types. On the drag
 * side, CheckIsOnDraggableControl and CheckPointIsInSelectedItems record in static flags where the
 * press happened. OnStartPodcastDrag checks those flags, then packs the selected posts into a
 * DataObject with a file list, a PodcastDataObject, a PC source marker and a thumbnail. On the
 * drop side, OnFileDrop forwards dropped paths to a callback, GetDropSourceType reads the marker
 * back, and AvailableDragDropFromExplorer keeps only readable podcast media. The flags are shared
 * by all callers, so the Check methods must run before a drag starts or the drag is refused.
 */
using Evvinor.Interface.Multimedia;
using Evvinor.Interface.Util;
using Evvinor.Plugin.Podcast.View;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DragDrop = GongSolutions.Wpf.DragDrop;

namespace Evvinor.Plugin.Podcast.Common
{
    /// <summary>
    /// Marker stored under typeof(IDragInfoObject) in outgoing DataObjects; GetDropSourceType reads
    /// its DragFrom back on the receiving side.
    /// </summary>
    class PCPodcastDragInfoObject : IDragInfoObject
    {
        #region IDragInfoObject 멤버

        public DragFromType DragFrom
        {
            get { return DragFromType.PC; }
        }

        public Evvinor.Interface.Multimedia.EContentsType DragContentsType
        {
            get { return Evvinor.Interface.Multimedia.EContentsType.Podcast; }
        }

        #endregion
    }
    public static class PodcastDragDropHelper
    {
        /// <summary>
        /// Both flags start false and are overwritten on every Check call, not reset after a drag.
        /// OnStartPodcastDrag refuses the drag only when both are false.
        /// </summary>
        private static bool _IsDraggingDraggableControl = false;
        private static bool _IsDraggingSelectedItem = false;

        /// <summary>
        /// Drops onto the source visual, or onto an element whose DataContext equals the source's,
        /// are ignored, which stops a list from receiving its own items. A drag from outside, with
        /// DragInfo null, skips those checks.
        /// </summary>
        public static void OnFileDrop(DragDrop.DropInfo dropInfo, Action<IEnumerable<string>> fileDropAction)
        {
            if (dropInfo.DragInfo != null)
            {
                if (dropInfo.DragInfo.VisualSource == dropInfo.VisualTarget)
                {
                    return;
                }
                else
                {
                    FrameworkElement fe_source = dropInfo.DragInfo.VisualSource as FrameworkElement;
                    FrameworkElement fe_target = dropInfo.VisualTarget as FrameworkElement;

                    if (fe_source != null && fe_target != null)
                    {
                        if (fe_source.DataContext == fe_target.DataContext)
                        {
                            return;
                        }
                    }
                }
            }

            DataObject dataObject = dropInfo.Data as DataObject;
            if (dataObject != null && dataObject.ContainsFileDropList())
            {
                // If the data carries an IDropCallBackObject, the path list comes from that
                // object: fileDropAction is wrapped as its FileRegisterCallback and DoDrop is
                // called. Otherwise the file drop list is passed directly.
                var callbackObj = dataObject.GetData(typeof(IDropCallBackObject)) as IDropCallBackObject;
                if (callbackObj != null)
                {
                    callbackObj.FileRegisterCallback = new Action<IEnumerable<string>>((fs) =>
                    {
                        fileDropAction.Invoke(fs);
                    });
                    callbackObj.DoDrop();
                }
                else
                {
                    IEnumerable<string> files = dataObject.GetFileDropList().Cast<string>();
                    fileDropAction.Invoke(files);
                }
            }
        }

        //드레그 소스가 PC, PMP, Podcast인지 검증하기위해 처리하는 메소드 추가
        public static DragFromType? GetDropSourceType(DragDrop.DropInfo dropInfo)
        {            
            // Returns null unless the data is a DataObject holding an IDragInfoObject, as those
            // built by CarryPodcastDataObject do.
            DataObject dataObject = dropInfo.Data as DataObject;
            if (dataObject != null)
            {
                bool isDragInfoObject = dataObject.GetDataPresent(typeof(IDragInfoObject));
                if (isDragInfoObject)
                {
                    IDragInfoObject dragInfoObject = dataObject.GetData(typeof(IDragInfoObject)) as IDragInfoObject;
                    if (dragInfoObject != null)
                    {
                        return dragInfoObject.DragFrom;
                    }
                }
            }

            return default(DragFromType?);
        }

        /// <summary>
        /// TextBlock, TextBox and Image, including types derived from them, count as places a drag
        /// may begin; any other element clears the flag.
        /// </summary>
        public static void CheckIsOnDraggableControl(FrameworkElement source)
        {
            if (source is TextBlock || source is TextBox || source is Image)
            {
                _IsDraggingDraggableControl = true;
            }
            else
            {
                _IsDraggingDraggableControl = false;
            }
        }

        /// <summary>
        /// The flag is set when the element's DataContext Equals any non-null selected item. A null
        /// list, a null DataContext or no match clears it.
        /// </summary>
        public static void CheckPointIsInSelectedItems(FrameworkElement obj, IList selectedItems)
        {
            if (selectedItems == null)
            {
                _IsDraggingSelectedItem = false;
                return;
            }

            object cursorPosData = obj.DataContext;

            if (cursorPosData != null)
            {
                foreach (object item in selectedItems)
                {
                    if (item != null)
                    {
                        if (item.Equals(cursorPosData))
                        {
                            _IsDraggingSelectedItem = true;
                            return;
                        }
                    }
                }
            }
            _IsDraggingSelectedItem = false;
        }

        /// <summary>
        /// Builds a FileDrop-only DataObject from the paths produced by pathConverter, skipping
        /// null or empty ones. When no path remains, it returns false and leaves dragInfo.Data
        /// unchanged.
        /// </summary>
        private static bool CarryFiles(DragDrop.DragInfo dragInfo, IList selectedItems, Converter<object, string> pathConverter)
        {
            StringCollection fileList = new StringCollection();

            foreach (object item in selectedItems)
            {
                string filePath = pathConverter(item);
                if (!string.IsNullOrEmpty(filePath))
                {
                    fileList.Add(filePath);
                }
            }

            if (fileList.Count > 0)
            {
                DataObject dataObject = new DataObject(DataFormats.FileDrop);
                dataObject.SetFileDropList(fileList);
                dragInfo.Data = dataObject;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Items that are not PodcastPostItem, and posts that PodcastUtil.GetPodcastDataObjectItem
        /// turns into null, are skipped. Paths are added only for included posts, so both lists
        /// keep the same order. For example, the selection [post A, a string, post B converting to
        /// null] gives one item and A's path.
        /// </summary>
        private static bool CarryPodcastDataObject(DragDrop.DragInfo dragInfo, IList selectedItems)
        {
            PodcastDataObject podcastDataObject = new PodcastDataObject();

            StringCollection fileList = new StringCollection();

            Evvinor.Interface.Multimedia.PodcastDataObjectItem podcastDataObjectItem = null;

            foreach (object item in selectedItems)
            {
                podcastDataObjectItem = null;
                if (item is PodcastPostItem)
                {
                    podcastDataObjectItem = PodcastUtil.GetPodcastDataObjectItem((PodcastPostItem)item);
                    
                    if(podcastDataObjectItem != null)
                    {
                        podcastDataObject.PodcastDataObjectList.Add(podcastDataObjectItem);
                        fileList.Add(((PodcastPostItem)item).Media.FilePath);
                    }
                }
            }

            // Returns false without touching dragInfo.Data when no post was included, so the
            // caller ends the drag with no effect.
            if (podcastDataObject.PodcastDataObjectList.Count > 0)
            {
                DataObject dataObject = new DataObject();

                dataObject.SetFileDropList(fileList);

                //Podcast 개별 정보 지원
                dataObject.SetData(Evvinor.Interface.Multimedia.PodcastDataObject.DataObjectKey, podcastDataObject);

                //Drag대상에 대한 정보제공!
                dataObject.SetData(typeof(IDragInfoObject), new PCPodcastDragInfoObject());

                dragInfo.Data = dataObject;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same as the overload above, except that channelImageDic is passed on to
        /// PodcastUtil.GetPodcastDataObjectItem.
        /// </summary>
        private static bool CarryPodcastDataObject(DragDrop.DragInfo dragInfo, IList selectedItems, Dictionary<string, string> channelImageDic)
        {
            PodcastDataObject podcastDataObject = new PodcastDataObject();

            StringCollection fileList = new StringCollection();

            Evvinor.Interface.Multimedia.PodcastDataObjectItem podcastDataObjectItem = null;

            foreach (object item in selectedItems)
            {
                podcastDataObjectItem = null;
                if (item is PodcastPostItem)
                {
                    podcastDataObjectItem = PodcastUtil.GetPodcastDataObjectItem((PodcastPostItem)item, channelImageDic);

                    if (podcastDataObjectItem != null)
                    {
                        podcastDataObject.PodcastDataObjectList.Add(podcastDataObjectItem);
                        fileList.Add(((PodcastPostItem)item).Media.FilePath);
                    }
                }
            }

            if (podcastDataObject.PodcastDataObjectList.Count > 0)
            {
                DataObject dataObject = new DataObject();

                dataObject.SetFileDropList(fileList);

                //Podcast 개별 정보 지원
                dataObject.SetData(Evvinor.Interface.Multimedia.PodcastDataObject.DataObjectKey, podcastDataObject);

                //Drag대상에 대한 정보제공!
                dataObject.SetData(typeof(IDragInfoObject), new PCPodcastDragInfoObject());

                dragInfo.Data = dataObject;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The drag is refused when the press was neither on a text or image control nor on a
        /// selected item. It is also refused with an empty selection, a non-FrameworkElement source
        /// or no post to carry. Otherwise the data gets a thumbnail, is handed to setDataObject and
        /// allows Copy and Scroll.
        /// </summary>
        public static void OnStartPodcastDrag(DragDrop.DragInfo dragInfo, IList selectedItems, Converter<object, byte[]> thumbConverter, Action<DataObject> setDataObject)
        {
            if (selectedItems != null && selectedItems.Count > 0)
            {
                if (_IsDraggingDraggableControl == false &&
                    _IsDraggingSelectedItem == false)
                {
                    dragInfo.Effects = DragDropEffects.None;
                    return;
                }

                FrameworkElement fe = dragInfo.VisualSource as FrameworkElement;

                if (fe != null)
                {
                    // CarryPodcastDataObject must run first because it sets dragInfo.Data, and
                    // SetAdornerThumbnail only writes into an existing DataObject.
                    bool carryFiles = CarryPodcastDataObject(dragInfo, selectedItems);
                    if (carryFiles)
                    {
                        SetAdornerThumbnail(dragInfo, selectedItems, thumbConverter);
                        setDataObject(dragInfo.Data as DataObject);
                        dragInfo.Effects = DragDropEffects.Copy | DragDropEffects.Scroll;
                        return;
                    }
                }
            }
            dragInfo.Effects = DragDropEffects.None;
        }

        /// <summary>
        /// Same flow as the overload above, with channelImageDic passed through to the data object
        /// builder.
        /// </summary>
        public static void OnStartPodcastDrag(DragDrop.DragInfo dragInfo, IList selectedItems, Converter<object, byte[]> thumbConverter, Action<DataObject> setDataObject, Dictionary<string, string> channelImageDic)
        {
            if (selectedItems != null && selectedItems.Count > 0)
            {
                if (_IsDraggingDraggableControl == false &&
                    _IsDraggingSelectedItem == false)
                {
                    dragInfo.Effects = DragDropEffects.None;
                    return;
                }

                FrameworkElement fe = dragInfo.VisualSource as FrameworkElement;

                if (fe != null)
                {
                    bool carryFiles = CarryPodcastDataObject(dragInfo, selectedItems, channelImageDic);
                    if (carryFiles)
                    {
                        SetAdornerThumbnail(dragInfo, selectedItems, thumbConverter);
                        setDataObject(dragInfo.Data as DataObject);
                        dragInfo.Effects = DragDropEffects.Copy | DragDropEffects.Scroll;
                        return;
                    }
                }
            }
            dragInfo.Effects = DragDropEffects.None;
        }

        /// <summary>
        /// Only the first selected item is used. It must be a PodcastPostItem, and the converter
        /// must return non-null bytes, which are stored under the Bitmap format.
        /// </summary>
        public static void SetAdornerThumbnail(DragDrop.DragInfo dragInfo, IList selectedItems, Converter<object, byte[]> converter)
        {
            if (dragInfo.Data is DataObject)
            {
                DataObject dataObject = dragInfo.Data as DataObject;

                if (selectedItems != null && selectedItems.Count > 0)
                {
                    PodcastPostItem item = selectedItems[0] as PodcastPostItem;
                    if (item != null)
                    {
                        byte[] data = converter(item);

                        if (data != null)
                        {
                            dataObject.SetData(System.Windows.DataFormats.Bitmap, data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A path is kept only if its media type has the Podcast flag among its bits and
        /// MP3FileInfo can read its file info. Kept paths are appended to the caller's list without
        /// clearing it, so entries already in it also count toward allowing Copy.
        /// </summary>
        public static void AvailableDragDropFromExplorer(DragDrop.DropInfo dropInfo, ref List<string> availFileList)
        {
            DataObject dataObject = dropInfo.Data as DataObject;
            if (dataObject == null)
            {
                dropInfo.Effects = DragDropEffects.None;
                return;
            }

            StringCollection paths = dataObject.GetFileDropList();
            EMediaType medType = EMediaType.NONE;
            MusicInfo mInfo;
            bool hasFileInfo;


            foreach (string item in paths)
            {
                medType = Podcast.Plugin.PluginHost.FileFormatManager.RetrieveFileMediaType(item);
                if ((medType & EMediaType.Podcast) == EMediaType.Podcast)
                {
                    mInfo = new MusicInfo(item);
                    // A new reader is created and disposed for each path.
                    using (Evvinor.Common.Metadata.MP3FileInfo mp3finfo = new Evvinor.Common.Metadata.MP3FileInfo())
                    {
                        hasFileInfo = mp3finfo.GetFileInfo(ref mInfo);
                    }
                    if (hasFileInfo)
                        availFileList.Add(item);
                }
            }
            if (availFileList.Count > 0)
            {
                dropInfo.Effects = DragDropEffects.Copy;
            }
            else
            {
                dropInfo.Effects = DragDropEffects.None;
            }
        }

    }
}
