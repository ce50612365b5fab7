// Walks what is on screen: an element's children as a phone would show them, list rows included.
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// Children and Rows give what Screen.Write walks. Descendants flattens a subtree depth first,
    /// stops at invisible elements, and goes through a ListView's header, rows and footer. In a
    /// grouped list, Rows yields a header row with Index -1 before each group's cells.
    /// </summary>
    static class Tree
    {
        /// <summary>
        /// A list row: its cell, and where it stands (group -1 for a list with no groups).
        /// </summary>
        public class Row
        {
            public ListView List;
            public Cell Cell;
            public int Group;
            public int Index;
            public bool IsHeader;
        }

        public static bool IsShown(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
            {
                if (e is VisualElement v && !v.IsVisible)
                    return false;
                if (e is Page)
                    break;
            }
            return true;
        }

        public static IEnumerable<Element> Children(Element element)
        {
            if (element is ListView)
                return Enumerable.Empty<Element>();
            if (element is ViewCell cell)
                return cell.View == null ? Enumerable.Empty<Element>() : new Element[] { cell.View };
            return ((IElementController)element).LogicalChildren.ToList();
        }

        public static IEnumerable<Row> Rows(ListView list)
        {
            var items = list.TemplatedItems;
            if (!list.IsGroupingEnabled)
            {
                for (int i = 0; i < items.Count; i++)
                    yield return new Row { List = list, Cell = items[i], Group = -1, Index = i };
                yield break;
            }
            for (int g = 0; g < items.Count; g++)
            {
                var group = ((ITemplatedItemsList<Cell>)items).GetGroup(g);
                yield return new Row { List = list, Cell = group.HeaderContent, Group = g, Index = -1, IsHeader = true };
                for (int i = 0; i < group.Count; i++)
                    yield return new Row { List = list, Cell = group[i], Group = g, Index = i };
            }
        }

        /// <summary>
        /// Every shown element below the root, depth first, list rows' contents included.
        /// </summary>
        public static IEnumerable<Element> Descendants(Element root)
        {
            if (root is VisualElement v && !v.IsVisible)
                yield break;
            yield return root;
            if (root is ListView list)
            {
                if (list.HeaderElement != null)
                    foreach (var e in Descendants(list.HeaderElement))
                        yield return e;
                foreach (var row in Rows(list))
                    if (row.Cell != null)
                        foreach (var e in Descendants(row.Cell))
                            yield return e;
                if (list.FooterElement != null)
                    foreach (var e in Descendants(list.FooterElement))
                        yield return e;
                yield break;
            }
            foreach (var child in Children(root))
                foreach (var e in Descendants(child))
                    yield return e;
        }
    }
}
