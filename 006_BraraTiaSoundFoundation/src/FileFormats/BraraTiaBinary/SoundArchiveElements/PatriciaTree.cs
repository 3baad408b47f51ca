/*
 * Builds a crit-bit tree of item keys one Add at a time and numbers each node in creation order,
 * so Nodes can be written out with indices. Add walks to a leaf by the new key's bits and finds
 * the first bit where that leaf's key differs. It then splices in an inner node that tests that
 * bit, above the first node on the path that tests a later bit, so the bits tested grow from the
 * root down.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveElements
{
    public interface IPatriciaTreeItem
    {
        string Key { get; }
    }

    /// <summary>
    /// A patricia (crit-bit) tree of the item names. An inner node tests one bit of the key (bit
    /// b = byte b / 8, counted from the top bit; past the end of the key the bit is 0): 0 goes
    /// left, 1 right. A search ends at a leaf, whose key must then equal the one searched.
    /// </summary>
    public class PatriciaTree
    {
        private readonly List<INode> nodes = new List<INode>();

        public interface INode
        {
            int Index { get; }
            int Bit { get; }
            INode Left { get; }
            INode Right { get; }
        }

        public interface ILeaf : INode
        {
            IPatriciaTreeItem Item { get; }
        }

        public INode Root { get; private set; }

        /// <summary>
        /// All nodes, in the order of their Index.
        /// </summary>
        public IEnumerable<INode> Nodes
        {
            get { return this.nodes; }
        }

        public void Add(IPatriciaTreeItem item)
        {
            string key = item.Key;
            // The leaf takes the next index. After the first key, each Add appends two nodes, the
            // leaf and then an inner node, so k keys give 2k-1 nodes.
            var leaf = new Leaf(this.nodes.Count) { Item = item };
            if (this.Root == null)
            {
                this.nodes.Add(leaf);
                this.Root = leaf;
                return;
            }

            INode node = this.Root;
            while (!(node is ILeaf))
            {
                node = GetBit(key, node.Bit) ? node.Right : node.Left;
            }

            string other = ((ILeaf)node).Item.Key;
            int bit = 0;
            // Finds the first differing bit. For example, "A" (0x41) against "B" (0x42): bits 0 to
            // 5 match and bit 6 is 0 against 1, so bit is 6. Past both keys' lengths only zero
            // bits remain, so equal keys reach the throw.
            while (GetBit(key, bit) == GetBit(other, bit))
            {
                if (bit >= Math.Max(key.Length, other.Length) * 8)
                {
                    throw new ArgumentException("duplicate key : " + key);
                }
                bit++;
            }

            this.nodes.Add(leaf);
            var inner = new Node(this.nodes.Count, bit);
            this.nodes.Add(inner);

            Node parent = null;
            node = this.Root;
            // A second descent from the root stops at the first leaf, or at the first inner node
            // testing a later bit; the new inner node goes between parent and that node.
            while (!(node is ILeaf) && node.Bit < bit)
            {
                parent = (Node)node;
                node = GetBit(key, node.Bit) ? node.Right : node.Left;
            }

            // The new leaf goes on the side of its own bit. For "B" added after "A", bit 6 is 1,
            // so the new leaf goes right and the old leaf left.
            inner.Left = GetBit(key, bit) ? node : leaf;
            inner.Right = GetBit(key, bit) ? leaf : node;

            if (parent == null)
            {
                this.Root = inner;
            }
            else if (parent.Left == node)
            {
                parent.Left = inner;
            }
            else
            {
                parent.Right = inner;
            }
        }

        internal static bool GetBit(string key, int bit)
        {
            int index = bit >> 3;
            // Bit 6 of "B": index is 0, 0x42 >> 1 is 0x21, and its low bit is 1, so the result is
            // true.
            return index < key.Length && ((key[index] >> (7 - (bit & 7))) & 1) != 0;
        }

        private class Node : INode
        {
            public Node(int index, int bit)
            {
                this.Index = index;
                this.Bit = bit;
            }

            public int Index { get; private set; }
            public int Bit { get; private set; }
            public INode Left { get; set; }
            public INode Right { get; set; }
        }

        private class Leaf : Node, ILeaf
        {
            public Leaf(int index)
                : base(index, -1)
            {
            }

            public IPatriciaTreeItem Item { get; set; }
        }
    }
}
