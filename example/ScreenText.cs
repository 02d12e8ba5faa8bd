/*
 * Writes the current screen as text when Program's show command runs. Show walks the active
 * children of UIRoot, printing each node with its leaf children on one line and nesting deeper
 * nodes below. Then, if PlayField is active, it lays out the board as an 8 by 8 grid. Describe
 * turns a node's UI components into short annotations. PrintBoard maps each play field child's
 * position to a cell and lets Mark fill that cell's four layers.
 */
using System;
using System.Linq;
using System.Text;
using Assets.Scripts.Model;
using UnityEngine;

namespace Example
{
    // Prints what a player sees: the active menus with their labels and sprites, then the board read from the sprites under PlayField.
    public static class ScreenText
    {
        public static void Show()
        {
            foreach (Transform child in Children(Scene.UIRoot.transform))
            {
                Print(child, 0);
            }
            if (Scene.PlayField.activeInHierarchy)
            {
                PrintBoard();
            }
        }

        private static Transform[] Children(Transform parent)
        {
            // Lists only children whose own active flag is set, in child order.
            return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Where(t => t.gameObject.activeSelf).ToArray();
        }

        private static void Print(Transform node, int depth)
        {
            // Leaf children join their parent's line after commas, for example Panel, Title
            // "Score", Icon [Star]. Children that have children of their own get their own lines,
            // indented two spaces per level.
            StringBuilder line = new StringBuilder(new string(' ', depth * 2)).Append(Describe(node));
            foreach (Transform child in Children(node).Where(c => c.childCount == 0))
            {
                line.Append(", ").Append(Describe(child));
            }
            Console.WriteLine(line);
            foreach (Transform child in Children(node).Where(c => c.childCount > 0))
            {
                Print(child, depth + 1);
            }
        }

        private static string Describe(Transform node)
        {
            string text = node.name;
            UILabel label = node.GetComponent<UILabel>();
            UISprite sprite = node.GetComponent<UISprite>();
            UIInput input = node.GetComponent<UIInput>();
            UIProgressBar bar = node.GetComponent<UIProgressBar>();
            TweenPosition tween = node.GetComponent<TweenPosition>();
            UICenterOnChild center = node.GetComponent<UICenterOnChild>();
            if (label != null)
            {
                Color32 color = new Color32((byte)(label.color.r * 255), (byte)(label.color.g * 255), (byte)(label.color.b * 255), 255);
                // Colour channels are scaled to 0 to 255 and truncated. White sums to 765 and
                // prints no colour; anything else is added as six hex digits, such as #FF0000.
                text += " \"" + label.text + "\"" + (color.r + color.g + color.b == 765 ? "" : " #" + color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2"));
            }
            // A sprite named like its node adds nothing, so a node Lock with sprite Lock prints
            // just Lock.
            if (sprite != null && sprite.spriteName.Length > 0 && sprite.spriteName != node.name)
            {
                text += " [" + sprite.spriteName + "]";
            }
            if (input != null)
            {
                text += " <" + input.value + ">" + (input.enabled ? "" : " (off)");
            }
            if (bar != null)
            {
                // Progress is shown as a rounded percentage, so a value of 0.456 prints 46%.
                text += " " + Mathf.RoundToInt(bar.value * 100) + "%";
            }
            // Only running position tweens are shown, with both ends given in screen pixels.
            if (tween != null && tween.enabled)
            {
                text += " moving " + ScreenPoint(tween.from) + " - " + ScreenPoint(tween.to);
            }
            if (center != null && center.centeredObject != null)
            {
                text += " centred on \"" + center.centeredObject.GetComponentInChildren<UILabel>().text + "\"";
            }
            return text;
        }

        private static string ScreenPoint(Vector3 world)
        {
            // World points go through the interface camera to viewport coordinates, then are
            // scaled by the screen size into pixels.
            Vector3 viewport = Scene.InterfaceCamera.WorldToViewportPoint(world);
            return "(" + Mathf.RoundToInt(viewport.x * Screen.width) + "," + Mathf.RoundToInt(viewport.y * Screen.height) + ")";
        }

        private static void PrintBoard()
        {
            // Index order is x, then y, then layer: 0 item, 1 effect, 2 front or moving prop, 3
            // back prop.
            char[,,] cells = new char[8, 8, 4];
            foreach (Transform child in Children(Scene.PlayField.transform))
            {
                Vector3 pos = child.localPosition;
                // Positions are centred on the play field origin in steps of ItemSize. A child 1.5
                // item sizes right of centre lands in column 5, and one at -3.5 lands in column 0.
                int x = Mathf.RoundToInt(pos.x / Constants.ItemSize + 3.5f);
                int y = Mathf.RoundToInt(pos.y / Constants.ItemSize + 3.5f);
                // Children outside the 8 by 8 area are skipped.
                if (x < 0 || x > 7 || y < 0 || y > 7)
                {
                    continue;
                }
                // Selection and Hint are printed as coordinates above the board rather than drawn
                // into it.
                if (child.name == "Selection" || child.name == "Hint")
                {
                    Console.WriteLine(child.name + " (" + x + "," + y + ")");
                    continue;
                }
                // Every tk2dSprite on the child or its descendants marks a layer. A later sprite
                // overwrites an earlier one in the same slot.
                foreach (tk2dSprite sprite in child.GetComponentsInChildren<tk2dSprite>())
                {
                    Mark(cells, x, y, child.name, sprite);
                }
            }
            Console.WriteLine("Board:");
            // Rows print from 7 down to 0, each starting with its number. Every cell is four
            // characters with '.' for an empty layer, so an Amber item with a horizontal bonus
            // reads "A-..".
            for (int y = 7; y >= 0; y--)
            {
                StringBuilder row = new StringBuilder(y.ToString());
                for (int x = 0; x < 8; x++)
                {
                    row.Append(' ');
                    for (int i = 0; i < 4; i++)
                    {
                        row.Append(cells[x, y, i] == 0 ? '.' : cells[x, y, i]);
                    }
                }
                Console.WriteLine(row);
            }
        }

        /// <summary>
        /// Picks the layer by the name of the play field child. Items store the sprite's first
        /// letter, effects a symbol, dynamic props a W, and static props the first letter of the
        /// Front or Back sprite.
        /// </summary>
        private static void Mark(char[,,] cells, int x, int y, string view, tk2dSprite sprite)
        {
            string name = sprite.spriteName;
            if (view.StartsWith("Item"))
            {
                cells[x, y, 0] = name[0];
            }
            else if (view.StartsWith("Effect"))
            {
                // Horizontal shows '-', vertical '|', 3X3 '+', and any other effect '*'.
                cells[x, y, 1] = name.EndsWith("Horizontal") ? '-' : name.EndsWith("Vertical") ? '|' : name.EndsWith("3X3") ? '+' : '*';
            }
            else if (view.StartsWith("DynamicProp"))
            {
                cells[x, y, 2] = 'W';
            }
            else if (sprite.transform.name == "Front")
            {
                cells[x, y, 2] = name[0];
            }
            else
            {
                cells[x, y, 3] = name[0];
            }
        }
    }
}
