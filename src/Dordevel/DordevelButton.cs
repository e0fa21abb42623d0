/*
 * The promo button's data: label, picture and click action.
 */
using System;
using UnityEngine;

namespace Dordevel
{
    public class DordevelButton
    {
        public string Text;
        public Texture2D Texture;
        public Action Action;
    }
}
