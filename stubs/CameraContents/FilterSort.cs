/*
 * Stand-in for the camera-contents library's group filter and sorter: subsets by transfer state
 * and format, the virtual-folder trees (capture date year/month/day, card folders, file types,
 * untransferred) and the sorts by date, name, size and format in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceAbsorptionLayer;

namespace C3SUtilNameSpace
{
    internal class GroupFilter : IC3SUtilGroupFilter
    {
        public c3sError ByTransfered(IC3SUtilGroupArray src, out IC3SUtilGroupArray dst, bool isTransfered)
        {
            dst = null;
            if (src == null) return new c3sError(c3sErrorID.CS_ERR_INVALID_PARAMETER);
            dst = Where(src, g => g.IsTrans == isTransfered);
            return new c3sError();
        }

        /// <summary>The groups whose main format is one of formats (or, with isExclude, none of them).</summary>
        public c3sError ByObjectFormatCode(IC3SUtilGroupArray src, out IC3SUtilGroupArray dst, PTPObjectFormat[] formats, bool isExclude)
        {
            dst = null;
            if (src == null || formats == null) return new c3sError(c3sErrorID.CS_ERR_INVALID_PARAMETER);
            dst = Where(src, g => formats.Contains(g.MainObjectFormatCode) != isExclude);
            return new c3sError();
        }

        /// <summary>One root element per kind asked for, in the order asked.</summary>
        public c3sError GetIC3SUtilFilterElementList(C3SUtilFilterType[] filterTypes, out List<IC3SUtilFilterElement> elements)
        {
            elements = filterTypes.Distinct().Select(t => (IC3SUtilFilterElement)new FilterElement(t, g => true)).ToList();
            return new c3sError();
        }

        public void DestroyIC3SUtilFilterElementList(ref List<IC3SUtilFilterElement> elements) { elements = null; }

        internal static IC3SUtilGroupArray Where(IC3SUtilGroupArray src, Func<IC3SUtilGroup, bool> match)
        {
            GroupArray dst = new GroupArray();
            for (int i = 0; i < src.Count; i++) if (match(src[i])) dst.Add(src[i]);
            return dst;
        }
    }

    /// <summary>A node of a virtual-folder tree: the groups it matches and its child nodes.</summary>
    internal class FilterElement : IC3SUtilFilterElement
    {
        private readonly Func<IC3SUtilGroup, bool> m_match;

        public FilterElement(C3SUtilFilterType type, Func<IC3SUtilGroup, bool> match)
        {
            UtilFilterType = type;
            m_match = type == C3SUtilFilterType.Untransferred ? (g => !g.IsTrans && match(g)) : match;
        }

        public C3SUtilFilterType UtilFilterType { get; private set; }
        public int DateTimeLevel { get; private set; }
        public DateTime CaptureDate { get; private set; }
        public string Name { get; private set; }
        public C3SUtilFileFormat FileFormat { get; private set; }
        public bool IsWavOnly { get; private set; }
        public PTPObjectFormat ObjectFormatCode { get; private set; }

        public c3sError GetFilterGroupList(IC3SUtilGroupArray src, out IC3SUtilGroupArray dst)
        {
            dst = null;
            if (src == null) return new c3sError(c3sErrorID.CS_ERR_INVALID_PARAMETER);
            dst = GroupFilter.Where(src, m_match);
            return new c3sError();
        }

        public c3sError GetGroupCount(IC3SUtilGroupArray src, out int count)
        {
            IC3SUtilGroupArray dst;
            c3sError err = GetFilterGroupList(src, out dst);
            count = err.IsError ? 0 : dst.Count;
            return err;
        }

        /// <summary>Children: years, months, days of the date tree; the card folders; the file types present.</summary>
        public c3sError GetFilterElementList(IC3SUtilGroupArray src, out List<IC3SUtilFilterElement> elements)
        {
            elements = new List<IC3SUtilFilterElement>();
            IC3SUtilGroupArray mine;
            c3sError err = GetFilterGroupList(src, out mine);
            if (err.IsError) return err;
            List<IC3SUtilGroup> groups = ((GroupArray)mine).List;
            switch (UtilFilterType)
            {
                case C3SUtilFilterType.CaptureDate:
                    if (DateTimeLevel >= 3) break;
                    int level = DateTimeLevel + 1;
                    Func<DateTime, DateTime> key = d => level == 1 ? new DateTime(d.Year, 1, 1) : level == 2 ? new DateTime(d.Year, d.Month, 1) : d.Date;
                    foreach (DateTime date in groups.Select(g => key(g.MainCaptureDate)).Distinct().OrderBy(d => d))
                    {
                        DateTime day = date;
                        elements.Add(new FilterElement(UtilFilterType, g => m_match(g) && key(g.MainCaptureDate) == day)
                                     { DateTimeLevel = level, CaptureDate = day });
                    }
                    break;
                case C3SUtilFilterType.Folder:
                    if (Name != null) break;
                    foreach (var folder in groups.GroupBy(g => ((CardGroup)g).Folder).OrderBy(f => f.Key))
                    {
                        string name = folder.Key;
                        elements.Add(new FilterElement(UtilFilterType, g => ((CardGroup)g).Folder == name)
                                     { Name = name, IsWavOnly = folder.All(g => g.MainObjectFormatCode == PTPObjectFormat.PTP_OFC_WAV) });
                    }
                    break;
                case C3SUtilFilterType.FileType:
                    if (Name != null) break;
                    foreach (C3SUtilFileFormat format in Enum.GetValues(typeof(C3SUtilFileFormat)).Cast<C3SUtilFileFormat>().Distinct())
                    {
                        PTPObjectFormat[] codes = Codes(format);
                        if (!groups.Any(g => Formats(g).Intersect(codes).Any())) continue;
                        elements.Add(new FilterElement(UtilFilterType, g => Formats(g).Intersect(codes).Any())
                                     { Name = format.ToString(), FileFormat = format, ObjectFormatCode = codes[0],
                                       IsWavOnly = format == C3SUtilFileFormat.WAV });
                    }
                    break;
            }
            return new c3sError();
        }

        private static PTPObjectFormat[] Formats(IC3SUtilGroup g)
        {
            PTPObjectFormat[] formats;
            g.GetObjectFormatCodeList(out formats);
            return formats;
        }

        private static PTPObjectFormat[] Codes(C3SUtilFileFormat format)
        {
            switch (format)
            {
                case C3SUtilFileFormat.JPEG: return new[] { PTPObjectFormat.PTP_OFC_JPEG };
                case C3SUtilFileFormat.RAW: return new[] { PTPObjectFormat.PTP_OFC_RAW, PTPObjectFormat.PTP_OFC_CR2 };
                case C3SUtilFileFormat.MOV: return new[] { PTPObjectFormat.PTP_OFC_MOV, PTPObjectFormat.PTP_OFC_AVI, PTPObjectFormat.PTP_OFC_MOV2 };
                default: return new[] { PTPObjectFormat.PTP_OFC_WAV, PTPObjectFormat.PTP_OFC_MP3 };
            }
        }
    }

    internal class GroupSorter : IC3SUtilGroupSorter
    {
        /// <summary>A new array in the order asked; ties keep card order.</summary>
        public c3sError ByKind(IC3SUtilGroupArray src, out IC3SUtilGroupArray dst, c3sutilSortKind sortKind)
        {
            dst = null;
            if (src == null) return new c3sError(c3sErrorID.CS_ERR_INVALID_PARAMETER);
            List<IC3SUtilGroup> list = ((GroupArray)src.Copy()).List;
            IEnumerable<IC3SUtilGroup> sorted;
            switch (sortKind)
            {
                case c3sutilSortKind.PartitionDate: sorted = list.OrderBy(g => g.MainCaptureDate); break;
                case c3sutilSortKind.PartitionDateDesc: sorted = list.OrderByDescending(g => g.MainCaptureDate); break;
                case c3sutilSortKind.FILENAME_ASCEND: sorted = list.OrderBy(g => g.MainName, StringComparer.OrdinalIgnoreCase); break;
                case c3sutilSortKind.FILENAME_DESCEND: sorted = list.OrderByDescending(g => g.MainName, StringComparer.OrdinalIgnoreCase); break;
                case c3sutilSortKind.PIXEL_SIZE_ASCEND: sorted = list.OrderBy(g => g.TotalSize); break;
                case c3sutilSortKind.PIXEL_SIZE_DESCEND: sorted = list.OrderByDescending(g => g.TotalSize); break;
                case c3sutilSortKind.FILE_FORMAT_ASCEND: sorted = list.OrderBy(g => g.MainObjectFormatCode); break;
                case c3sutilSortKind.FILE_FORMAT_DESCEND: sorted = list.OrderByDescending(g => g.MainObjectFormatCode); break;
                default: return new c3sError(c3sErrorID.CS_ERR_INVALID_PARAMETER);
            }
            dst = new GroupArray(sorted.ToList());
            return new c3sError();
        }
    }
}
