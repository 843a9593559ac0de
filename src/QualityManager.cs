/*
 * Keeps one of three quality levels, stores it in PlayerPrefs, maps it to a shader LOD limit and
 * applies it to Unity's QualitySettings. reset restores a saved level. With none saved, it picks
 * one from the hardware on mobile and adopts Unity's current level elsewhere. Levels can be set by
 * index or by localized label, or cycled.
 */
using System.Collections.Generic;
using UnityEngine;

public class QualityManager {
	public const int QUALITY_FAST = 0;
	public const int QUALITY_MEDUIM = 1;
	public const int QUALITY_BEST = 2;

	private static int _current_quality;

	public static SimpleDelegate quality_changed;

	public static void reset() {
		int quality = PlayerPrefs.GetInt("quality_level", -1);

		// -1 is the default returned when no level has been saved.
		if (quality < 0) {
			if(Config.is_mobile) {
				auto_choose_quality_level();
			}else {
				current_quality = QualitySettings.GetQualityLevel();
			}
		}else {
			set_quality(quality);
		}
	}

	static QualityManager() {
	}

	public static List<string> items() {
		List<string> lst = new List<string>();
		lst.Add(LanguageManager.get_key("settings_graphics_fast"));
		lst.Add(LanguageManager.get_key("settings_graphics_medium"));
		lst.Add(LanguageManager.get_key("settings_graphics_best"));
		return lst;
	}

	public static int current_quality {
		get { return _current_quality; }
		// Every assignment is saved, including the one from reset, and turns off shadows on all
		// lights under the engine object; values other than 0 to 2 leave the shader LOD as it was.
		set {
			PlayerPrefs.SetInt("quality_level", value);
			_current_quality = value;
			switch(_current_quality) {
				case 0: Shader.globalMaximumLOD = 200; break;
				case 1: Shader.globalMaximumLOD = 400; break;
				case 2: Shader.globalMaximumLOD = 600; break;
			}
			GameObject engine_controller = GameObject.Find("engine");
			if (engine_controller != null) {
				Light[] engine_lights = engine_controller.GetComponentsInChildren<Light>();
				foreach(Light l in engine_lights) {
					l.shadows = LightShadows.None;
				}
			}
		}
	}

	public static string get_current_quality_name() {
		switch(current_quality) {
			case 0:
				return LanguageManager.get_key("settings_graphics_fast");
			case 1:
				return LanguageManager.get_key("settings_graphics_medium");
			case 2:
				return LanguageManager.get_key("settings_graphics_best");
		}
		return "unknown";
	}

	public static string current_quality_label {
		get { return items()[current_quality]; }
	}

	public static void set_quality(string level) {
		// Labels are compared with the localized strings, so any unmatched text selects BEST.
		if(level == LanguageManager.get_key("settings_graphics_fast")) {
			current_quality = QUALITY_FAST;
			QualitySettings.SetQualityLevel(QUALITY_FAST, true);
		}else if(level == LanguageManager.get_key("settings_graphics_medium")) {
			current_quality = QUALITY_MEDUIM;
			QualitySettings.SetQualityLevel(QUALITY_MEDUIM, true);
		}else {
			current_quality = QUALITY_BEST;
			QualitySettings.SetQualityLevel(QUALITY_BEST, true);
		}

		if(quality_changed != null) {
			quality_changed();
		}
	}

	public static void set_quality(int level) {
		// Out-of-range levels are clamped, so 5 becomes 2 and -1 becomes 0.
		level = Mathf.Clamp(level, 0, 2);
		current_quality = level;
		QualitySettings.SetQualityLevel(level, true);

		if(quality_changed != null) {
			quality_changed();
		}
	}

	public static void set_next_quality() {
		string new_quality_level = string.Empty;
		// Cycles fast to medium to best and back to fast through the label overload, so
		// quality_changed still fires.
		switch(current_quality) {
			case QUALITY_FAST:
				new_quality_level = LanguageManager.get_key("settings_graphics_medium");
			break;
			case QUALITY_MEDUIM:
				new_quality_level = LanguageManager.get_key("settings_graphics_best");
			break;
			case QUALITY_BEST:
				new_quality_level = LanguageManager.get_key("settings_graphics_fast");
			break;
		}

		if(new_quality_level != string.Empty) {
			set_quality(new_quality_level);
		}
	}

	public static void auto_choose_quality_level() {
		int level = 0;
		int shaderLevel = SystemInfo.graphicsShaderLevel;
		int fillRate = SystemInfo.graphicsPixelFillrate;
		int memSize = SystemInfo.graphicsMemorySize;

		// A negative fill rate is replaced by an estimate from the shader level, doubled when
		// video memory is 512 MB or more.
		if (fillRate < 0) {
			if (shaderLevel < 10) {
				fillRate = 1000;
			}else if (shaderLevel < 20) {
				fillRate = 1300;
			}else if (shaderLevel < 30) {
				fillRate = 2000;
			}else {
				fillRate = 3000;
			}
			if (memSize >= 512) {
				fillRate = fillRate * 2;
			}
		}

		// The level rises while the fill rate meets each threshold, capped at 2 and at the
		// threshold count; with a fill rate of 4000 and thresholds of 2000 and 5000 the result is
		// 1.
		while (level < 2 && level < Config.quality_fill_rate_needed.Length && fillRate >= Config.quality_fill_rate_needed[level]) {
			level ++;
		}

		set_quality(level);
	}
}
