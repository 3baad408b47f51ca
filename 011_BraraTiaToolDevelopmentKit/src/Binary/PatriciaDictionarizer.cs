using System.Collections.Generic;
using System.Linq;
using System.Text;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;

namespace BraraTia.ToolDevelopmentKit.Binary
{
    /// <summary>
    /// Writes a dictionary as a Patricia (crit-bit) tree: int entry count, then count + 1 nodes of
    /// 16 bytes, the root first: int bit index tested (-1 for the root), ushort left (bit 0) and
    /// right (bit 1) node indices, relative references to the key string and to the value. Bit i of
    /// a key is bit 7 - i % 8 of its UTF-8 byte i / 8 (0 past the end). A search starts at the
    /// root's left child and follows children while their bit index grows; the node reached holds
    /// the only key that can match. Keys are taken in ordinal order.
    /// </summary>
    public class PatriciaDictionarizer : IDictionarizer
    {
        private class Node
        {
            public int Bit;
            public string Key;
            public byte[] Bytes;
            public Node Left, Right;
            public int Index;
        }

        public IDictionaryContainer DictionaryContainer { get; set; }

        public string Name
        {
            get { return "PatriciaDictionary"; }
        }

        public int WriteBinary(ReferencedStream stream)
        {
            return WriteBinary(DictionaryContainer, stream);
        }

        public int WriteBinary(IDictionaryContainer dict, ReferencedStream stream)
        {
            Ensure.Argument.NotNull(dict);
            Ensure.Argument.NotNull(stream);

            var root = new Node { Bit = -1, Bytes = new byte[0] };
            root.Left = root;
            var nodes = new List<Node> { root };
            foreach (var key in dict.Keys.OrderBy(k => k, System.StringComparer.Ordinal))
            {
                var node = Insert(root, key);
                node.Index = nodes.Count;
                nodes.Add(node);
            }

            stream.MoveToAlign(4);
            var start = stream.Position;
            stream.WriteInt(dict.Count);
            foreach (var node in nodes)
            {
                stream.WriteInt(node.Bit);
                stream.WriteUShort((ushort)node.Left.Index);
                stream.WriteUShort((ushort)(node.Right == null ? 0 : node.Right.Index));
                if (node.Key == null)
                {
                    stream.WriteRefRel(null);
                    stream.WriteRefRel(null);
                }
                else
                {
                    stream.WriteNameString(node.Key);
                    stream.WriteRefRel(dict[node.Key]);
                }
            }

            return (int)(stream.Position - start);
        }

        private static int GetBit(byte[] key, int bit)
        {
            return bit / 8 < key.Length ? (key[bit / 8] >> (7 - bit % 8)) & 1 : 0;
        }

        private static Node Search(Node root, byte[] key)
        {
            Node parent = root, child = root.Left;
            while (child.Bit > parent.Bit)
            {
                parent = child;
                child = GetBit(key, child.Bit) == 0 ? child.Left : child.Right;
            }
            return child;
        }

        private static Node Insert(Node root, string key)
        {
            var bytes = Encoding.UTF8.GetBytes(key);
            var found = Search(root, bytes);

            // The first bit where the new key differs from the closest key already in the tree;
            // an empty key (the root's) has none.
            int bit = 0, end = 8 * System.Math.Max(bytes.Length, found.Bytes.Length);
            while (bit < end && GetBit(bytes, bit) == GetBit(found.Bytes, bit))
            {
                bit++;
            }
            Ensure.Argument.True(bit < end);

            var node = new Node { Bit = bit, Key = key, Bytes = bytes };
            Node parent = root, child = root.Left;
            while (child.Bit > parent.Bit && child.Bit < bit)
            {
                parent = child;
                child = GetBit(bytes, child.Bit) == 0 ? child.Left : child.Right;
            }

            node.Left = GetBit(bytes, bit) == 0 ? node : child;
            node.Right = GetBit(bytes, bit) == 0 ? child : node;
            if (parent == root || GetBit(bytes, parent.Bit) == 0)
            {
                parent.Left = node;
            }
            else
            {
                parent.Right = node;
            }
            return node;
        }
    }
}
