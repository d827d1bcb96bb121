/*
 * Loads, caches and saves the game's settings in an INI file with a Graphics section (screen
 * resolution, fullscreen, language) and a Controls section (gamepad index plus one keyboard key
 * per gamepad button). The constructor registers defaults taken from the game, validates the
 * default button map and then calls Load, which reads the file and runs getData to copy parsed
 * values into the cached fields and the _keys map. After that, two handlers keep the two sides in
 * step: a change in _keys runs setData to write every mapping into Controls, and a change in
 * Controls runs getData to reparse everything. Each method detaches the other side's handler while
 * it writes, so neither write starts a loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using UseFullness;
using UseFullness.Ini;
using DalmeDex.Foundation;

namespace DalmeDex.Configuration
{
	public sealed class Config : IGameElement
	{
		const string
			nameGfx = "Graphics",
			nameCtrl = "Controls";
		const string
			keyGfxFull = "Fullscreen",
			keyGfxLang = "Language",
			keyGfxRes = "ScreenRes",
			keyCtrlDex = "GamepadIndex";

		const bool FullscreenDefault = false;
		const int GamepadIndexDefault = 0;

		INIFile configData;

		internal readonly ZenroRoGame Game;

		readonly string LanguageDefault;
		readonly ScreenResolution ScreenResDefault;
		/// <summary>
		/// getData leaves this untouched when the stored text does not parse, so it stays false
		/// until a valid value is read or set.
		/// </summary>
		bool _fullscreen = false;

		ScreenResolution _screenRes;
		int _gamepadIndex;
		EnumeratedDictionary<Buttons, Keys> _keys;

		internal Config(ZenroRoGame game)
		{
			Game = game;
			configData = new INIFile(game.GameName);

			configData.Add(nameGfx);
			ScreenResDefault = game.ScreenRes;
			// The third argument is the same one that receives NoSaving for the button entries
			// below; the graphics and gamepad entries pass false.
			configData[nameGfx].Add(keyGfxRes, ScreenResDefault.ToString(), false);
			configData[nameGfx].Add(keyGfxFull, FullscreenDefault.ToString(), false);
			LanguageDefault = game.DefaultLanguage;
			configData[nameGfx].Add(keyGfxLang, LanguageDefault, false);

			configData.Add(nameCtrl);
			configData[nameCtrl].Add(keyCtrlDex, GamepadIndexDefault.ToString(), false);
			var buttons = (Buttons[])Enum.GetValues(typeof(Buttons));
			var keys = (Keys[])Enum.GetValues(typeof(Keys));
			var g_buttons = new Dictionary<Buttons, INISavable<Keys>>(game.DefaultButtons);
			var gButtonsKeys = new List<Buttons>(g_buttons.Keys);
			// Iterates over a copied key list because entries are removed from g_buttons inside
			// the loop.
			foreach (var b in gButtonsKeys)
			{
				// A default survives only if its button is a single declared Buttons member and
				// its key a declared Keys member; a combined flag value or an undeclared number is
				// dropped without error and gets no INI entry, while each survivor is OR-ed into
				// ValidButtons.
				if (!buttons.Contains(b) || !keys.Contains(g_buttons[b].Value))
				{ g_buttons.Remove(b); continue; }
				var d = g_buttons[b];
				configData[nameCtrl].Add(b.ToString(), d.Value.ToString(), d.NoSaving);
				ValidButtons |= b;
			}
			// Each direction group (DPad, left and right thumbstick) must be mapped completely or
			// not at all, judged after invalid defaults were dropped; for example, mapping DPadUp,
			// DPadDown and DPadLeft but not DPadRight throws.
			if (g_buttons.ContainsKey(Buttons.DPadUp) != g_buttons.ContainsKey(Buttons.DPadDown) ||
				g_buttons.ContainsKey(Buttons.DPadDown) != g_buttons.ContainsKey(Buttons.DPadLeft) ||
				g_buttons.ContainsKey(Buttons.DPadLeft) != g_buttons.ContainsKey(Buttons.DPadRight))
			{ throw new InvalidOperationException(String.Format("Either all {0} values must be set, or none must be set.", "DPad")); }
			if (g_buttons.ContainsKey(Buttons.LeftThumbstickUp) != g_buttons.ContainsKey(Buttons.LeftThumbstickDown) ||
				g_buttons.ContainsKey(Buttons.LeftThumbstickDown) != g_buttons.ContainsKey(Buttons.LeftThumbstickLeft) ||
				g_buttons.ContainsKey(Buttons.LeftThumbstickLeft) != g_buttons.ContainsKey(Buttons.LeftThumbstickRight))
			{ throw new InvalidOperationException(String.Format("Either all {0} values must be set, or none must be set.", "LeftThumbstick")); }
			if (g_buttons.ContainsKey(Buttons.RightThumbstickUp) != g_buttons.ContainsKey(Buttons.RightThumbstickDown) ||
				g_buttons.ContainsKey(Buttons.RightThumbstickDown) != g_buttons.ContainsKey(Buttons.RightThumbstickLeft) ||
				g_buttons.ContainsKey(Buttons.RightThumbstickLeft) != g_buttons.ContainsKey(Buttons.RightThumbstickRight))
			{ throw new InvalidOperationException(String.Format("Either all {0} values must be set, or none must be set.", "RightThumbstick")); }
			// _keys holds only the buttons that passed validation, seeded with their default keys
			// before Load overwrites them from the file.
			_keys = new EnumeratedDictionary<Buttons, Keys>(g_buttons.Keys);
			foreach (var b in g_buttons)
				_keys[b.Key] = b.Value.Value;

			Load();
		}

		static readonly Buttons[] directions = new[] {
			Buttons.LeftThumbstickDown, Buttons.LeftThumbstickLeft, Buttons.LeftThumbstickRight, Buttons.LeftThumbstickUp,
			Buttons.RightThumbstickDown, Buttons.RightThumbstickLeft, Buttons.RightThumbstickRight, Buttons.RightThumbstickUp,
			Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight, Buttons.DPadUp
		};

		public bool FileExists { get { return File.Exists(configData.GetPath(ZenroRoGame.AssemblyDirPath)); } }

		public Buttons ValidButtons { get; private set; }

		/// <summary>
		/// Dedupes the keys, then for each key ORs in the first button in KeyboardKeys whose mapped
		/// key matches; if two buttons share a key, only the first one enumerated is included. Keys
		/// with no mapping add nothing, so empty or unmapped input returns 0, and null throws with
		/// paramName as the parameter name.
		/// </summary>
		internal Buttons GetButtons(IEnumerable<Keys> keys, string paramName)
		{
			if (keys == null) throw new ArgumentNullException(paramName);
			Buttons t = 0;
			//Remove all duplicates in keys
			var hSet = new HashSet<Keys>();
			foreach (var k in keys)
			{
				if (hSet.Contains(k)) continue;
				hSet.Add(k);
				//Search the ones that match the key and add the button to the return
				foreach (var b in KeyboardKeys)
				{
					if (b.Value == k)
					{
						t |= b.Key;
						break;
					}
				}
			}
			return t;
		}
		public Buttons GetButtons(IEnumerable<Keys> keys)
		{ return GetButtons(keys, "keys"); }
		public Buttons GetButtons(params Keys[] keys)
		{ return GetButtons(keys, "keys"); }

		public INISection this[string sectionName]
		{ get { return configData[sectionName]; } }
		public INIFile.KeyCollection SectionNames
		{ get { return configData.Names; } }
		public bool Contains(string sectionName)
		{ if (sectionName == null) return false; return configData.ContainsName(sectionName); }

		/// <summary>
		/// Fires on any property change in the Controls section and reparses every setting, not
		/// only the one that changed.
		/// </summary>
		void Config_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{ getData(); }

		void getData()
		{
			//Returns the _fullscreen value on fail
			//Why? Because this would never change on failure i.e. writing to the file would never be triggered.
			bool fs;
			if (bool.TryParse(configData[nameGfx][keyGfxFull], out fs))
				_fullscreen = fs;
			else configData[nameGfx][keyGfxFull] = null;

			ScreenResolution res;
			// Unlike fullscreen, an unparsable resolution or gamepad index clears the INI value
			// and also reverts the cached field to its default.
			if (ScreenResolution.TryParse(configData[nameGfx][keyGfxRes], out res))
			{ _screenRes = res; }
			else { configData[nameGfx][keyGfxRes] = null; _screenRes = ScreenResDefault; }

			int gdex;
			if (int.TryParse(configData[nameCtrl][keyCtrlDex], out gdex))
			{ _gamepadIndex = gdex; }
			else { configData[nameCtrl][keyCtrlDex] = null; _gamepadIndex = GamepadIndexDefault; }

			// Both handlers are detached so that writing into _keys or the Controls section below
			// does not re-enter setData or getData.
			_keys.CollectionChanged -= keys_CollectionChanged;
			configData[nameCtrl].PropertyChanged -= Config_PropertyChanged;
			// Snapshot of the key names, since the loop may assign section values while walking
			// them.
			var configKeys = new List<string>(configData[nameCtrl].Keys);
			Buttons b_result;
			foreach (var b in configKeys)
			{
				// Entries whose name is not a Buttons member, such as GamepadIndex, are skipped.
				if (!Enum.TryParse(b, out b_result))
					continue;
				var prop = configData[nameCtrl].GetProperty(b);
				// Entries flagged NoSaving always take their default key and ignore whatever the
				// file holds.
				if (prop.NoSaving)
				{
					_keys[b_result] = (Keys)Enum.Parse(typeof(Keys), prop.Default);
					continue;
				}
				Keys k_result;
				// A stored key name that does not parse is overwritten in the INI with the current
				// mapping, and _keys is left as it was.
				if (!Enum.TryParse(prop.Value, out k_result))
				{ configData[nameCtrl][b] = _keys[b_result].ToString(); continue; }
				_keys[b_result] = k_result;
			}
			configData[nameCtrl].PropertyChanged += Config_PropertyChanged;
			_keys.CollectionChanged += keys_CollectionChanged;
		}

		void keys_CollectionChanged(object sender, ChangeEventArgs e)
		{ setData(); }

		/// <summary>
		/// Writes every mapping into the Controls section as enum names, with
		/// Config_PropertyChanged detached for the duration so the writes do not trigger a reparse.
		/// </summary>
		void setData()
		{
			configData[nameCtrl].PropertyChanged -= Config_PropertyChanged;
			foreach (var b in _keys)
				configData[nameCtrl][b.Key.ToString()] = b.Value.ToString();
			configData[nameCtrl].PropertyChanged += Config_PropertyChanged;
		}

		#region Values

		ZenroRoGame IGameElement.Game { get { return Game; } }

		/// <summary>
		/// The Fullscreen, ScreenRes and GamepadIndex setters update the cache and the INI string
		/// together; Language has no cache and reads and writes the INI directly.
		/// </summary>
		public bool Fullscreen { get { return _fullscreen; } set { _fullscreen = value; configData[nameGfx][keyGfxFull] = value.ToString(); } }
		public string Language { get { return configData[nameGfx][keyGfxLang]; } set { configData[nameGfx][keyGfxLang] = value; } }
		public ScreenResolution ScreenRes { get { return _screenRes; } set { _screenRes = value; configData[nameGfx][keyGfxRes] = value.ToString(); } }

		public int GamepadIndex { get { return _gamepadIndex; } set { _gamepadIndex = value; configData[nameCtrl][keyCtrlDex] = value.ToString(); } }
		public EnumeratedDictionary<Buttons, Keys> KeyboardKeys { get { return _keys; } }

		#endregion
		#region Functions
		/// <summary>
		/// Save all changes done to the configuration.
		/// </summary>
		public void Save()
		{
			// setData runs first so that the Controls section matches _keys before the file is
			// written.
			setData();
			configData.Save(ZenroRoGame.AssemblyDirPath, false);
		}
		/// <summary>
		/// Resets the current instance of the configuration to its last save or if not previously saved, resets to default.
		/// </summary>
		public void Load()
		{
			//Don't allow firing Config_PropertyChanged on Load
			configData[nameCtrl].PropertyChanged -= Config_PropertyChanged;
			// getData reattaches the handler at its end, so after each Load it is attached once.
			configData.Load(ZenroRoGame.AssemblyDirPath, false);
			getData();
		}
		/// <summary>
		/// Resets the configuration file to defaults.
		/// </summary>
		public void Reset()
		{
			// Only the INI data is reset here; the cached fields and _keys change only when
			// getData runs, through Load or a Controls PropertyChanged.
			configData.Reset();
		}
		#endregion
	}
}
