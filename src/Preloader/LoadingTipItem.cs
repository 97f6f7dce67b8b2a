/*
 * Wraps the text of one loading tip; equality is by reference.
 */
using UnityEngine;

namespace BoardKings.Preloader
{
    public class LoadingTipItem
    {
        public LoadingTipItem(string tip)
        {
            Tip = tip;
        }

        public string Tip { get; set; }
    }
}
