/*
 * Drives a radial debug menu in VR from two named input interactions: a 2D axis that picks an
 * entry by direction and a button that opens the menu or activates the picked entry. A short press
 * opens the menu, while holding the button past QUICK_COMMAND_TIME runs a configured quick command
 * instead. Eight labels are created once under the given container and reused for every menu
 * level. Entries come from config.MenuCommands, whose titles encode nesting with leading '>'
 * characters. Chosen commands leave through CommandInvokedEvent, and Dispose unhooks the input
 * events and destroys the container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Telrotra.Utils.Services;
using Telrotra.Utils.InputHandling;
using Object = UnityEngine.Object;

namespace Telrotra.Utils.Debugging
{
    public sealed class VRDebugMenu : IDisposable
    {
        public delegate void CommandInvokedHandler(string command);

        public event CommandInvokedHandler CommandInvokedEvent;

        private const float INPUT_DEADZONE = 0.25f;
        private const float QUICK_COMMAND_TIME = 0.5f;
        private const int MAX_ENTRIES = 8;

        /// <summary>
        /// ProcessingKeys covers the press-timing window. OnItemSelectedEvent ignores presses
        /// during it, because it acts only when the state is Closed or Open.
        /// </summary>
        private enum State
        {
            Closed,
            ProcessingKeys,
            Open,
        }

        private class MenuEntry
        {
            public DebugToolsConfiguration.CommandItem Item;
            public TextMeshPro Label;
            /// <summary>
            /// Position on the ring in whole degrees, clockwise from up, the same frame
            /// Vector2Angle returns.
            /// </summary>
            public int Angle;

            public override string ToString()
            {
                return Item.Title;
            }
        }

        private static readonly Color NORMAL_COLOR = new Color(0f, .75f, 1f);
        private static readonly Color ACTIVE_COLOR = new Color(.5f, 1f, 1f);
        private static readonly Color SUBMENU_COLOR = new Color(0f, .75f, .25f);

        private DebugToolsConfiguration config;
        private CoroutineService coroutineService;
        private GameObject container;
        private TextMeshPro[] menuLabels;
        private IAxis2DInteraction selectInteraction;
        private IButtonInteraction activateInteraction;
        private State state;
        private MenuEntry[] currentMenu;
        private MenuEntry currentEntry;

        public VRDebugMenu(GameObject container)
        {
            config = GlobalServiceLocator.Instance.Get<DebugToolsConfiguration>();

            var inputInteractionService = GlobalServiceLocator.Instance.Get<InputInteractionService>();
            selectInteraction = inputInteractionService.GetInteraction<IAxis2DInteraction>(
                "DEBUG_MENU_SELECT");
            selectInteraction.AxisChangedEvent += OnItemChangedEvent;

            activateInteraction = inputInteractionService.GetInteraction<IButtonInteraction>(
                "DEBUG_MENU_ACTIVATE");
            activateInteraction.ButtonDownEvent += OnItemSelectedEvent;

            coroutineService = GlobalServiceLocator.Instance.Get<CoroutineService>();

            CreateMenu(container);
        }

        public void Dispose()
        {
            CloseMenu();

            selectInteraction.AxisChangedEvent -= OnItemChangedEvent;

            activateInteraction.ButtonDownEvent -= OnItemSelectedEvent;

            Object.Destroy(container);
            container = null;
        }

        private void RunCommand(string command)
        {
            CommandInvokedEvent?.Invoke(command);
        }

        private void CreateMenu(GameObject container)
        {
            this.container = container;

            // A fixed pool of MAX_ENTRIES labels; each menu level only retitles, moves and shows
            // or hides them.
            menuLabels = new TextMeshPro[MAX_ENTRIES];
            for (var i = 0; i < MAX_ENTRIES; i++)
            {
                menuLabels[i] = CreateMenuLabel();
            }
        }

        private TextMeshPro CreateMenuLabel()
        {
            var item = new GameObject("MenuItem");

            item.transform.SetParent(container.transform);
            item.transform.localPosition = Vector3.zero;
            item.transform.localRotation = Quaternion.identity;
            item.transform.localScale = Vector3.one;

            TextMeshPro label = item.AddComponent<TextMeshPro>();
            label.enableAutoSizing = true;
            label.fontStyle = FontStyles.Bold;
            label.alignment = TextAlignmentOptions.Center;
            label.fontSizeMin = .1f;
            label.fontSizeMax = .3f;
            label.lineSpacing = -3;

            RectTransform rectTransform = item.GetComponent<RectTransform>();
            rectTransform.sizeDelta = new Vector2(.1f, .05f);

            item.SetActive(false);

            return label;
        }

        private void OpenMenu()
        {
            if (state == State.Open)
            {
                return;
            }

            state = State.Open;
            container.SetActive(true);

            // The top level is every command whose title does not start with '>'.
            var items = Array.FindAll(config.MenuCommands, x => x.Title.IndexOf(">") != 0);
            SetupMenu(items);
        }

        private void SetupMenu(DebugToolsConfiguration.CommandItem[] items)
        {
            int num = items.Length;
            // Entries are spread evenly, with the first half a step from up. For example, 4 items
            // give a step of 90 and angles 45, 135, 225 and 315.
            float step = 360f / num;
            float angle = step / 2;

            // Sized to all items, but only the first MAX_ENTRIES get labels. The rest stay null,
            // which is why HighlightMenuItem filters out nulls.
            currentMenu = new MenuEntry[num];

            for (var i = 0; i < MAX_ENTRIES; i++)
            {
                TextMeshPro label = menuLabels[i];

                if (i < num)
                {
                    currentMenu[i] = SetupMenuEntry(items[i], label, angle);
                    label.gameObject.SetActive(true);
                    angle += step;
                }
                else
                {
                    label.gameObject.SetActive(false);
                }
            }
        }

        private MenuEntry SetupMenuEntry(DebugToolsConfiguration.CommandItem item, TextMeshPro label, float angle)
        {
            // The regex drops the leading '>' run and its space, so '>> Solid' shows as 'Solid'.
            label.text = "<mark=#000000AA>" + Regex.Replace(item.Title, "^>+ ", string.Empty) +
                         "</mark>";
            label.color = item.Command == "SUBMENU" ? SUBMENU_COLOR : NORMAL_COLOR;

            // Sine for x and cosine for y put 0 degrees straight up, with angles growing clockwise
            // on a ring of radius 0.1.
            var position = new Vector3
            {
                x = Mathf.Sin(angle * Mathf.Deg2Rad) * .1f,
                y = Mathf.Cos(angle * Mathf.Deg2Rad) * .1f
            };
            label.gameObject.GetComponent<RectTransform>().localPosition = position;

            return new MenuEntry
            {
                Item = item,
                Angle = Mathf.FloorToInt(angle),
                Label = label
            };
        }

        private void HighlightMenuItem()
        {
            if (state != State.Open)
            {
                return;
            }

            MenuEntry menuItem = null;

            Vector2 input = selectInteraction.Axis;

            // Inside the deadzone menuItem stays null, so a centered stick clears the highlight,
            // and a press then closes the menu.
            if (input.magnitude > INPUT_DEADZONE)
            {
                var inputAngle = Vector2Angle(input);
                // Picks the entry with the smallest plain absolute angle difference. For input 350
                // against entries at 45 and 315, the differences are 305 and 35, so 315 wins.
                menuItem = currentMenu.Where(x => x != null).Aggregate((x, y)
                    => Mathf.Abs(x.Angle - inputAngle) < Mathf.Abs(y.Angle - inputAngle) ? x : y);
            }

            // Labels are recolored only when the choice changes; the old label gets its normal or
            // submenu color back.
            if (currentEntry != menuItem)
            {
                if (currentEntry != null)
                {
                    currentEntry.Label.color =
                        currentEntry.Item.Command == "SUBMENU" ? SUBMENU_COLOR : NORMAL_COLOR;
                }

                currentEntry = menuItem;

                if (currentEntry != null)
                {
                    currentEntry.Label.color = ACTIVE_COLOR;
                }
            }
        }

        private void ActivateMenuItem()
        {
            if (currentEntry == null)
            {
                CloseMenu();
                return;
            }

            var parentItemIndex = Array.IndexOf(config.MenuCommands, currentEntry.Item);
            var title = currentEntry.Item.Title;

            // level counts the leading '>' characters, and the child token has one more. For
            // example, 'Render' has level 0 and token '>'.
            var level = 0;
            for (; level < title.Length && title[level] == '>'; level++)
            {
                /* just counting */
            }

            var subMenuToken = new string('>', level + 1);
            var submenuItems = new List<DebugToolsConfiguration.CommandItem>();

            // Children are the unbroken run right after the parent whose titles start with the
            // token, deeper levels included. The first title without the token ends the run.
            for (var i = parentItemIndex + 1; i < config.MenuCommands.Length; i++)
            {
                if (config.MenuCommands[i].Title.IndexOf(subMenuToken) != 0)
                {
                    break;
                }

                submenuItems.Add(config.MenuCommands[i]);
            }

            subMenuToken += " ";
            // Adding the space keeps only direct children. With token '> ', '> Shadows' passes but
            // '>> Solid' does not, because its match is at index 1.
            var submenu = Array.FindAll(submenuItems.ToArray(), x => x.Title.IndexOf(subMenuToken) == 0);

            // A parent with children swaps the ring in place and stays open; any other entry runs
            // its command and closes the menu.
            if (submenu.Length > 0)
            {
                SetupMenu(submenu);
                return;
            }

            RunCommand(currentEntry.Item.Command);
            CloseMenu();
        }

        private void CloseMenu()
        {
            if (state == State.Closed)
            {
                return;
            }

            state = State.Closed;
            container.SetActive(false);
            currentEntry = null;
            currentMenu = null;
        }

        private void OnItemChangedEvent(IAxis2DInteraction interaction, Vector2 axis, Vector2 axisDelta)
        {
            HighlightMenuItem();
        }

        /// <summary>
        /// A press while closed starts the timing coroutine, registered with this menu as owner. A
        /// press while open activates the highlighted entry.
        /// </summary>
        private void OnItemSelectedEvent(IButtonInteraction interaction)
        {
            if (state == State.Closed && interaction.IsButtonDown)
            {
                coroutineService.StartCoroutine(CheckMenuInput(), this, string.Empty);
            }
            else if (state == State.Open && interaction.IsButtonDown)
            {
                ActivateMenuItem();
            }
        }

        private IEnumerator CheckMenuInput()
        {
            state = State.ProcessingKeys;

            var inputTime = Time.time;
            // Releasing the button within QUICK_COMMAND_TIME opens the menu. If it is still held
            // when the time runs out, the editor or build quick command runs without opening the
            // menu.
            while (inputTime + QUICK_COMMAND_TIME > Time.time)
            {
                if (activateInteraction.IsButtonUp)
                {
                    // OPEN MENU
                    OpenMenu();
                    yield break;
                }

                yield return null;
            }

            state = State.Closed;
            RunCommand(Application.isEditor ? config.QuickEditorCommand : config.QuickTapBuildCommand);
        }

        /// <summary>
        /// Returns degrees clockwise from up, in the range 0 to 360. (0,1) gives 0 and (1,0) gives
        /// 90; for (-1,0) Atan2 gives -90, so the result is 360 - 90 = 270.
        /// </summary>
        private static float Vector2Angle(Vector2 v)
        {
            if (v.x < 0f)
            {
                return 360.0f - Mathf.Atan2(v.x, v.y) * Mathf.Rad2Deg * -1.0f;
            }

            return Mathf.Atan2(v.x, v.y) * Mathf.Rad2Deg;
        }
    }
}
