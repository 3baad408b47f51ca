/*
 * Keeps an ordered list of FieldObjectAccessor images that callers fill with Add, read by index or
 * enumeration, and empty with Clear. MaxAlignment rescans the list on every read, so it reflects
 * exactly the images held at that moment.
 */
using System.Collections;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class ImagePool : IEnumerable<FieldObjectAccessor>
    {
        private List<FieldObjectAccessor> _images = new List<FieldObjectAccessor>();

        public ImagePool()
        {
        }

        public int Count
        {
            get { return _images.Count; }
        }

        /// <summary>
        /// Largest TypeInfo.Align among the images, never less than 1: aligns 4, 16, 8 give 16, and
        /// an empty pool or all aligns of 0 give 1.
        /// </summary>
        public uint MaxAlignment
        {
            get
            {
                uint maxAlignment = 0;
                var result = 1u;

                foreach (var image in _images)
                {
                    maxAlignment = image.TypeInfo.Align;
                    if (maxAlignment <= result)
                        continue;
                    result = maxAlignment;
                }

                return result;
            }
        }

        public FieldObjectAccessor this[int index]
        {
            get { return _images[index]; }
        }

        public IEnumerator<FieldObjectAccessor> GetEnumerator()
        {
            FieldObjectAccessor image;
            foreach (var item in _images)
            {
                image = item;
                yield return image;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(FieldObjectAccessor image)
        {
            // Null images are dropped silently, so Count, the indexer and enumeration only ever
            // see real entries.
            if (image == null)
                return;
            _images.Add(image);
        }

        public void Clear()
        {
            _images.Clear();
        }
    }
}
