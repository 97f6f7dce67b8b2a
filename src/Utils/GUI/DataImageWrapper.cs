/*
 * Pairs a data item, fixed at construction, with a sprite that can be assigned later; HasImage
 * reports whether a sprite is set.
 */
using UnityEngine;

namespace Utils.GUI
{
    public abstract class DataImageWrapper<TData>
    {
        protected DataImageWrapper(TData relatedData)
        {
            Data = relatedData;
        }

        public TData Data { get; private set; }
        public Sprite Sprite { get; set; }

        public bool HasImage
        {
            get { return Sprite != null; }
        }
    }
}
