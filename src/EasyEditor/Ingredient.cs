/*
 * Plain serializable ingredient record, and amount starts at 1.
 */
using UnityEngine;
using System;

namespace EasyEditor
{
    [Serializable]
    public class Ingredient
    {
        public string name;
        public IngredientUnit unit;
        public int amount = 1;
    }
}
