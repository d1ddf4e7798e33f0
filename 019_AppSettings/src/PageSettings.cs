/*
 * Declares a long run of sealed holder classes and then PageSettings, an ISettingsSource. Each
 * holder creates one object of its own type in a static readonly field during type initialization,
 * and five of them also create a second, separate object. PageSettings is reached through a lazily
 * created shared instance, and keeps its state in static fields. bwh receives what is written
 * through OverrideValue, and bwf stores the string that CachedValue derives from bwh. CachedValue
 * computes only while IsAvailable holds and bwf is null or empty, so the write to OverrideValue
 * has to come before the first read that succeeds.
 */
namespace App.Settings
{
	/// <summary>
	/// Pattern shared by every holder: a sealed class whose only member is a static readonly field
	/// holding an object of the class itself, created when the type is first initialized. The
	/// object carries no data, so it can be told apart only by its type and its reference.
	/// </summary>
	internal sealed class SettingsHolder01
	{
		/// <summary>
		/// A sealed class cannot be derived from, so protected internal here gives exactly the same
		/// reach as internal. The holders below mix the two modifiers with no difference in which
		/// code can read Instance.
		/// </summary>
		protected internal static readonly SettingsHolder01 Instance = new SettingsHolder01();
	}
	internal sealed class SettingsHolder02
	{
		protected internal static readonly SettingsHolder02 Instance = new SettingsHolder02();
	}
	internal sealed class SettingsHolder03
	{
		protected internal static readonly SettingsHolder03 Instance = new SettingsHolder03();
	}
	internal sealed class SettingsHolder04
	{
		protected internal static readonly SettingsHolder04 Instance = new SettingsHolder04();
	}
	internal sealed class SettingsHolder05
	{
		protected internal static readonly SettingsHolder05 Instance = new SettingsHolder05();
	}
	internal sealed class SettingsHolder06
	{
		/// <summary>
		/// Plain internal instead of protected internal, which for a sealed class means the same
		/// access as its neighbours.
		/// </summary>
		internal static readonly SettingsHolder06 Instance = new SettingsHolder06();
	}
	internal sealed class SettingsHolder07
	{
		protected internal static readonly SettingsHolder07 Instance = new SettingsHolder07();
	}
	internal sealed class SettingsHolder08
	{
		protected internal static readonly SettingsHolder08 Instance = new SettingsHolder08();
	}
	internal sealed class SettingsHolder09
	{
		internal static readonly SettingsHolder09 Instance = new SettingsHolder09();
	}
	internal sealed class SettingsHolder10
	{
		protected internal static readonly SettingsHolder10 Instance = new SettingsHolder10();
	}
	internal sealed class SettingsHolder11
	{
		protected internal static readonly SettingsHolder11 Instance = new SettingsHolder11();
	}
	internal sealed class SettingsHolder12
	{
		protected internal static readonly SettingsHolder12 Instance = new SettingsHolder12();

		/// <summary>
		/// A second object, built right after Instance during the same type initialization because
		/// initializers run in textual order. Each initializer calls new, so Instance and Alternate
		/// are never the same reference.
		/// </summary>
		internal static readonly SettingsHolder12 Alternate = new SettingsHolder12();
	}
	internal sealed class SettingsHolder13
	{
		internal static readonly SettingsHolder13 Instance = new SettingsHolder13();
	}
	internal sealed class SettingsHolder14
	{
		protected internal static readonly SettingsHolder14 Instance = new SettingsHolder14();
	}
	internal sealed class SettingsHolder15
	{
		internal static readonly SettingsHolder15 Instance = new SettingsHolder15();
	}
	internal sealed class SettingsHolder16
	{
		protected internal static readonly SettingsHolder16 Instance = new SettingsHolder16();
	}
	internal sealed class SettingsHolder17
	{
		protected internal static readonly SettingsHolder17 Instance = new SettingsHolder17();
	}
	internal sealed class SettingsHolder18
	{
		internal static readonly SettingsHolder18 Instance = new SettingsHolder18();
	}
	internal sealed class SettingsHolder19
	{
		internal static readonly SettingsHolder19 Instance = new SettingsHolder19();
	}
	internal sealed class SettingsHolder20
	{
		protected internal static readonly SettingsHolder20 Instance = new SettingsHolder20();
	}
	internal sealed class SettingsHolder21
	{
		internal static readonly SettingsHolder21 Instance = new SettingsHolder21();
	}
	internal sealed class SettingsHolder22
	{
		internal static readonly SettingsHolder22 Instance = new SettingsHolder22();
	}
	internal sealed class SettingsHolder23
	{
		protected internal static readonly SettingsHolder23 Instance = new SettingsHolder23();
	}
	internal sealed class SettingsHolder24
	{
		protected internal static readonly SettingsHolder24 Instance = new SettingsHolder24();
	}
	internal sealed class SettingsHolder25
	{
		protected internal static readonly SettingsHolder25 Instance = new SettingsHolder25();
	}
	internal sealed class SettingsHolder26
	{
		internal static readonly SettingsHolder26 Instance = new SettingsHolder26();
	}
	internal sealed class SettingsHolder27
	{
		internal static readonly SettingsHolder27 Instance = new SettingsHolder27();
	}
	internal sealed class SettingsHolder28
	{
		protected internal static readonly SettingsHolder28 Instance = new SettingsHolder28();
	}
	internal sealed class SettingsHolder29
	{
		internal static readonly SettingsHolder29 Instance = new SettingsHolder29();
	}
	internal sealed class SettingsHolder30
	{
		internal static readonly SettingsHolder30 Instance = new SettingsHolder30();
	}
	internal sealed class SettingsHolder31
	{
		protected internal static readonly SettingsHolder31 Instance = new SettingsHolder31();
	}
	internal sealed class SettingsHolder32
	{
		protected internal static readonly SettingsHolder32 Instance = new SettingsHolder32();
	}
	internal sealed class SettingsHolder33
	{
		internal static readonly SettingsHolder33 Instance = new SettingsHolder33();
	}
	internal sealed class SettingsHolder34
	{
		protected internal static readonly SettingsHolder34 Instance = new SettingsHolder34();
	}
	internal sealed class SettingsHolder35
	{
		protected internal static readonly SettingsHolder35 Instance = new SettingsHolder35();
	}
	internal sealed class SettingsHolder36
	{
		protected internal static readonly SettingsHolder36 Instance = new SettingsHolder36();
	}
	internal sealed class SettingsHolder37
	{
		internal static readonly SettingsHolder37 Instance = new SettingsHolder37();
	}
	internal sealed class SettingsHolder38
	{
		internal static readonly SettingsHolder38 Instance = new SettingsHolder38();
	}
	internal sealed class SettingsHolder39
	{
		internal static readonly SettingsHolder39 Instance = new SettingsHolder39();
	}
	internal sealed class SettingsHolder40
	{
		protected internal static readonly SettingsHolder40 Instance = new SettingsHolder40();
	}
	internal sealed class SettingsHolder41
	{
		internal static readonly SettingsHolder41 Instance = new SettingsHolder41();
	}
	internal sealed class SettingsHolder42
	{
		internal static readonly SettingsHolder42 Instance = new SettingsHolder42();
	}
	internal sealed class SettingsHolder43
	{
		protected internal static readonly SettingsHolder43 Instance = new SettingsHolder43();
	}
	internal sealed class SettingsHolder44
	{
		internal static readonly SettingsHolder44 Instance = new SettingsHolder44();
	}
	internal sealed class SettingsHolder45
	{
		protected internal static readonly SettingsHolder45 Instance = new SettingsHolder45();
	}
	internal sealed class SettingsHolder46
	{
		internal static readonly SettingsHolder46 Instance = new SettingsHolder46();
	}
	internal sealed class SettingsHolder47
	{
		internal static readonly SettingsHolder47 Instance = new SettingsHolder47();
	}
	internal sealed class SettingsHolder48
	{
		protected internal static readonly SettingsHolder48 Instance = new SettingsHolder48();
	}
	internal sealed class SettingsHolder49
	{
		internal static readonly SettingsHolder49 Instance = new SettingsHolder49();
	}
	internal sealed class SettingsHolder50
	{
		internal static readonly SettingsHolder50 Instance = new SettingsHolder50();
	}
	internal sealed class SettingsHolder51
	{
		internal static readonly SettingsHolder51 Instance = new SettingsHolder51();
	}
	internal sealed class SettingsHolder52
	{
		protected internal static readonly SettingsHolder52 Instance = new SettingsHolder52();
	}
	internal sealed class SettingsHolder53
	{
		internal static readonly SettingsHolder53 Instance = new SettingsHolder53();
	}
	internal sealed class SettingsHolder54
	{
		protected internal static readonly SettingsHolder54 Instance = new SettingsHolder54();
	}
	internal sealed class SettingsHolder55
	{
		protected internal static readonly SettingsHolder55 Instance = new SettingsHolder55();
	}
	internal sealed class SettingsHolder56
	{
		protected internal static readonly SettingsHolder56 Instance = new SettingsHolder56();
	}
	internal sealed class SettingsHolder57
	{
		protected internal static readonly SettingsHolder57 Instance = new SettingsHolder57();
	}
	internal sealed class SettingsHolder58
	{
		internal static readonly SettingsHolder58 Instance = new SettingsHolder58();
	}
	internal sealed class SettingsHolder59
	{
		protected internal static readonly SettingsHolder59 Instance = new SettingsHolder59();
	}
	internal sealed class SettingsHolder60
	{
		internal static readonly SettingsHolder60 Instance = new SettingsHolder60();
	}
	internal sealed class SettingsHolder61
	{
		internal static readonly SettingsHolder61 Instance = new SettingsHolder61();
	}
	internal sealed class SettingsHolder62
	{
		internal static readonly SettingsHolder62 Instance = new SettingsHolder62();
	}
	internal sealed class SettingsHolder63
	{
		protected internal static readonly SettingsHolder63 Instance = new SettingsHolder63();
	}
	internal sealed class SettingsHolder64
	{
		internal static readonly SettingsHolder64 Instance = new SettingsHolder64();
	}
	internal sealed class SettingsHolder65
	{
		protected internal static readonly SettingsHolder65 Instance = new SettingsHolder65();
	}
	internal sealed class SettingsHolder66
	{
		internal static readonly SettingsHolder66 Instance = new SettingsHolder66();
	}
	internal sealed class SettingsHolder67
	{
		protected internal static readonly SettingsHolder67 Instance = new SettingsHolder67();
	}
	internal sealed class SettingsHolder68
	{
		protected internal static readonly SettingsHolder68 Instance = new SettingsHolder68();

		/// <summary>
		/// Same pairing as the other holders with Alternate: two separate objects of one type, both
		/// created before either field can be read.
		/// </summary>
		internal static readonly SettingsHolder68 Alternate = new SettingsHolder68();
	}
	internal sealed class SettingsHolder69
	{
		internal static readonly SettingsHolder69 Instance = new SettingsHolder69();
	}
	internal sealed class SettingsHolder70
	{
		protected internal static readonly SettingsHolder70 Instance = new SettingsHolder70();
	}
	internal sealed class SettingsHolder71
	{
		protected internal static readonly SettingsHolder71 Instance = new SettingsHolder71();
	}
	internal sealed class SettingsHolder72
	{
		protected internal static readonly SettingsHolder72 Instance = new SettingsHolder72();
	}
	internal sealed class SettingsHolder73
	{
		internal static readonly SettingsHolder73 Instance = new SettingsHolder73();
	}
	internal sealed class SettingsHolder74
	{
		internal static readonly SettingsHolder74 Instance = new SettingsHolder74();
	}
	internal sealed class SettingsHolder75
	{
		protected internal static readonly SettingsHolder75 Instance = new SettingsHolder75();
	}
	internal sealed class SettingsHolder76
	{
		protected internal static readonly SettingsHolder76 Instance = new SettingsHolder76();
	}
	internal sealed class SettingsHolder77
	{
		internal static readonly SettingsHolder77 Instance = new SettingsHolder77();
	}
	internal sealed class SettingsHolder78
	{
		internal static readonly SettingsHolder78 Instance = new SettingsHolder78();
	}
	internal sealed class SettingsHolder79
	{
		protected internal static readonly SettingsHolder79 Instance = new SettingsHolder79();
	}
	internal sealed class SettingsHolder80
	{
		internal static readonly SettingsHolder80 Instance = new SettingsHolder80();
	}
	internal sealed class SettingsHolder81
	{
		internal static readonly SettingsHolder81 Instance = new SettingsHolder81();
	}
	internal sealed class SettingsHolder82
	{
		internal static readonly SettingsHolder82 Instance = new SettingsHolder82();
	}
	internal sealed class SettingsHolder83
	{
		internal static readonly SettingsHolder83 Instance = new SettingsHolder83();
	}

	internal sealed class SettingsHolder84
	{
		protected internal static readonly SettingsHolder84 Instance = new SettingsHolder84();
	}
	internal sealed class SettingsHolder85
	{
		protected internal static readonly SettingsHolder85 Instance = new SettingsHolder85();
	}
	internal sealed class SettingsHolder86
	{
		internal static readonly SettingsHolder86 Instance = new SettingsHolder86();
	}
	internal sealed class SettingsHolder87
	{
		protected internal static readonly SettingsHolder87 Instance = new SettingsHolder87();
	}
	internal sealed class SettingsHolder88
	{
		protected internal static readonly SettingsHolder88 Instance = new SettingsHolder88();
	}
	internal sealed class SettingsHolder89
	{
		protected internal static readonly SettingsHolder89 Instance = new SettingsHolder89();
	}
	internal sealed class SettingsHolder90
	{
		protected internal static readonly SettingsHolder90 Instance = new SettingsHolder90();
	}
	internal sealed class SettingsHolder91
	{
		internal static readonly SettingsHolder91 Instance = new SettingsHolder91();
	}
	internal sealed class SettingsHolder92
	{
		internal static readonly SettingsHolder92 Instance = new SettingsHolder92();
	}
	internal sealed class SettingsHolder93
	{
		internal static readonly SettingsHolder93 Instance = new SettingsHolder93();
	}
	internal sealed class SettingsHolder94
	{
		internal static readonly SettingsHolder94 Instance = new SettingsHolder94();
	}
	internal sealed class SettingsHolder95
	{
		internal static readonly SettingsHolder95 Instance = new SettingsHolder95();
	}
	internal sealed class SettingsHolder96
	{
		protected internal static readonly SettingsHolder96 Instance = new SettingsHolder96();
	}
	internal sealed class SettingsHolder97
	{
		protected internal static readonly SettingsHolder97 Instance = new SettingsHolder97();
	}
	internal sealed class SettingsHolder98
	{
		internal static readonly SettingsHolder98 Instance = new SettingsHolder98();
	}
	internal sealed class SettingsHolder99
	{
		internal static readonly SettingsHolder99 Instance = new SettingsHolder99();
	}
	internal sealed class SettingsHolder100
	{
		protected internal static readonly SettingsHolder100 Instance = new SettingsHolder100();
	}
	internal sealed class SettingsHolder101
	{
		internal static readonly SettingsHolder101 Instance = new SettingsHolder101();
	}
	internal sealed class SettingsHolder102
	{
		internal static readonly SettingsHolder102 Instance = new SettingsHolder102();
	}
	internal sealed class SettingsHolder103
	{
		protected internal static readonly SettingsHolder103 Instance = new SettingsHolder103();
	}
	internal sealed class SettingsHolder104
	{
		protected internal static readonly SettingsHolder104 Instance = new SettingsHolder104();
	}
	internal sealed class SettingsHolder105
	{
		protected internal static readonly SettingsHolder105 Instance = new SettingsHolder105();
	}
	internal sealed class SettingsHolder106
	{
		internal static readonly SettingsHolder106 Instance = new SettingsHolder106();
	}
	internal sealed class SettingsHolder107
	{
		protected internal static readonly SettingsHolder107 Instance = new SettingsHolder107();
	}
	internal sealed class SettingsHolder108
	{
		protected internal static readonly SettingsHolder108 Instance = new SettingsHolder108();
	}
	internal sealed class SettingsHolder109
	{
		protected internal static readonly SettingsHolder109 Instance = new SettingsHolder109();
	}
	internal sealed class SettingsHolder110
	{
		protected internal static readonly SettingsHolder110 Instance = new SettingsHolder110();
	}
	internal sealed class SettingsHolder111
	{
		protected internal static readonly SettingsHolder111 Instance = new SettingsHolder111();
	}
	internal sealed class SettingsHolder112
	{
		internal static readonly SettingsHolder112 Instance = new SettingsHolder112();
	}
	internal sealed class SettingsHolder113
	{
		internal static readonly SettingsHolder113 Instance = new SettingsHolder113();
	}
	internal sealed class SettingsHolder114
	{
		internal static readonly SettingsHolder114 Instance = new SettingsHolder114();
	}
	internal sealed class SettingsHolder115
	{
		protected internal static readonly SettingsHolder115 Instance = new SettingsHolder115();
	}
	internal sealed class SettingsHolder116
	{
		internal static readonly SettingsHolder116 Instance = new SettingsHolder116();
	}
	internal sealed class SettingsHolder117
	{
		internal static readonly SettingsHolder117 Instance = new SettingsHolder117();
	}
	internal sealed class SettingsHolder118
	{
		protected internal static readonly SettingsHolder118 Instance = new SettingsHolder118();
	}
	internal sealed class SettingsHolder119
	{
		protected internal static readonly SettingsHolder119 Instance = new SettingsHolder119();
	}
	internal sealed class SettingsHolder120
	{
		internal static readonly SettingsHolder120 Instance = new SettingsHolder120();
	}
	internal sealed class SettingsHolder121
	{
		protected internal static readonly SettingsHolder121 Instance = new SettingsHolder121();
	}
	internal sealed class SettingsHolder122
	{
		internal static readonly SettingsHolder122 Instance = new SettingsHolder122();
	}
	internal sealed class SettingsHolder123
	{
		protected internal static readonly SettingsHolder123 Instance = new SettingsHolder123();
	}
	internal sealed class SettingsHolder124
	{
		protected internal static readonly SettingsHolder124 Instance = new SettingsHolder124();

		/// <summary>
		/// Another Instance/Alternate pair. A reference comparison against Instance returns false
		/// for Alternate, even though the two objects hold no data that differs.
		/// </summary>
		internal static readonly SettingsHolder124 Alternate = new SettingsHolder124();
	}
	internal sealed class SettingsHolder125
	{
		protected internal static readonly SettingsHolder125 Instance = new SettingsHolder125();
	}
	internal sealed class SettingsHolder126
	{
		protected internal static readonly SettingsHolder126 Instance = new SettingsHolder126();
	}
	internal sealed class SettingsHolder127
	{
		protected internal static readonly SettingsHolder127 Instance = new SettingsHolder127();
	}
	internal sealed class SettingsHolder128
	{
		internal static readonly SettingsHolder128 Instance = new SettingsHolder128();
	}
	internal sealed class SettingsHolder129
	{
		protected internal static readonly SettingsHolder129 Instance = new SettingsHolder129();
	}
	internal sealed class SettingsHolder130
	{
		internal static readonly SettingsHolder130 Instance = new SettingsHolder130();
	}
	internal sealed class SettingsHolder131
	{
		protected internal static readonly SettingsHolder131 Instance = new SettingsHolder131();
	}
	internal sealed class SettingsHolder132
	{
		protected internal static readonly SettingsHolder132 Instance = new SettingsHolder132();
	}
	internal sealed class SettingsHolder133
	{
		internal static readonly SettingsHolder133 Instance = new SettingsHolder133();
	}
	internal sealed class SettingsHolder134
	{
		protected internal static readonly SettingsHolder134 Instance = new SettingsHolder134();
	}
	internal sealed class SettingsHolder135
	{
		protected internal static readonly SettingsHolder135 Instance = new SettingsHolder135();
	}
	internal sealed class SettingsHolder136
	{
		protected internal static readonly SettingsHolder136 Instance = new SettingsHolder136();
	}
	internal sealed class SettingsHolder137
	{
		internal static readonly SettingsHolder137 Instance = new SettingsHolder137();
	}
	internal sealed class SettingsHolder138
	{
		protected internal static readonly SettingsHolder138 Instance = new SettingsHolder138();
	}
	internal sealed class SettingsHolder139
	{
		protected internal static readonly SettingsHolder139 Instance = new SettingsHolder139();
	}
	internal sealed class SettingsHolder140
	{
		internal static readonly SettingsHolder140 Instance = new SettingsHolder140();
	}
	internal sealed class SettingsHolder141
	{
		protected internal static readonly SettingsHolder141 Instance = new SettingsHolder141();
	}
	internal sealed class SettingsHolder142
	{
		protected internal static readonly SettingsHolder142 Instance = new SettingsHolder142();
	}
	internal sealed class SettingsHolder143
	{
		internal static readonly SettingsHolder143 Instance = new SettingsHolder143();
	}
	internal sealed class SettingsHolder144
	{
		internal static readonly SettingsHolder144 Instance = new SettingsHolder144();
	}
	internal sealed class SettingsHolder145
	{
		protected internal static readonly SettingsHolder145 Instance = new SettingsHolder145();

		/// <summary>
		/// Built after Instance in the same type initialization. Code that needs a second object of
		/// this type distinct from Instance reads it here.
		/// </summary>
		internal static readonly SettingsHolder145 Alternate = new SettingsHolder145();
	}
	internal sealed class SettingsHolder146
	{
		protected internal static readonly SettingsHolder146 Instance = new SettingsHolder146();
	}
	internal sealed class SettingsHolder147
	{
		protected internal static readonly SettingsHolder147 Instance = new SettingsHolder147();
	}
	internal sealed class SettingsHolder148
	{
		protected internal static readonly SettingsHolder148 Instance = new SettingsHolder148();
	}
	internal sealed class SettingsHolder149
	{
		protected internal static readonly SettingsHolder149 Instance = new SettingsHolder149();
	}
	internal sealed class SettingsHolder150
	{
		protected internal static readonly SettingsHolder150 Instance = new SettingsHolder150();
	}
	internal sealed class SettingsHolder151
	{
		protected internal static readonly SettingsHolder151 Instance = new SettingsHolder151();
	}
	internal sealed class SettingsHolder152
	{
		protected internal static readonly SettingsHolder152 Instance = new SettingsHolder152();
	}
	internal sealed class SettingsHolder153
	{
		internal static readonly SettingsHolder153 Instance = new SettingsHolder153();
	}
	internal sealed class SettingsHolder154
	{
		internal static readonly SettingsHolder154 Instance = new SettingsHolder154();
	}
	internal sealed class SettingsHolder155
	{
		protected internal static readonly SettingsHolder155 Instance = new SettingsHolder155();
	}
	internal sealed class SettingsHolder156
	{
		internal static readonly SettingsHolder156 Instance = new SettingsHolder156();
	}
	internal sealed class SettingsHolder157
	{
		internal static readonly SettingsHolder157 Instance = new SettingsHolder157();
	}
	internal sealed class SettingsHolder158
	{
		protected internal static readonly SettingsHolder158 Instance = new SettingsHolder158();
	}
	internal sealed class SettingsHolder159
	{
		internal static readonly SettingsHolder159 Instance = new SettingsHolder159();
	}
	internal sealed class SettingsHolder160
	{
		internal static readonly SettingsHolder160 Instance = new SettingsHolder160();
	}
	internal sealed class SettingsHolder161
	{
		protected internal static readonly SettingsHolder161 Instance = new SettingsHolder161();
	}
	internal sealed class SettingsHolder162
	{
		protected internal static readonly SettingsHolder162 Instance = new SettingsHolder162();
	}
	internal sealed class SettingsHolder163
	{
		protected internal static readonly SettingsHolder163 Instance = new SettingsHolder163();

		/// <summary>
		/// Last of the five holders with two objects; the remaining holders each expose only
		/// Instance.
		/// </summary>
		internal static readonly SettingsHolder163 Alternate = new SettingsHolder163();
	}
	internal sealed class SettingsHolder164
	{
		internal static readonly SettingsHolder164 Instance = new SettingsHolder164();
	}
	internal sealed class SettingsHolder165
	{
		protected internal static readonly SettingsHolder165 Instance = new SettingsHolder165();
	}
	public sealed partial class PageSettings : ISettingsSource
	{
		/// <summary>
		/// Private, so in this code only the Instance getter creates objects. Each construction
		/// sets the static bwf back to an empty string, which makes the next CachedValue read
		/// compute afresh instead of returning an earlier result.
		/// </summary>
		private PageSettings()
		{
			bwf = string.Empty;
		}

		/// <summary>
		/// Runs once, before the first access to any static member of PageSettings or the first
		/// construction, and sets the static flag bwe to true at that point.
		/// </summary>
		static PageSettings()
		{
			bwe = true;
		}

		/// <summary>
		/// Typed as ISettingsSource, so callers going through this property see only the interface
		/// members, not the PageSettings type.
		/// </summary>
		public static ISettingsSource Instance
		{
			get
			{
				// While bwg is null, the getter builds a new PageSettings, and that constructor
				// also clears bwf. Once bwg is set, every later read returns the same object and
				// the constructor does not run again. There is no locking around this check.
				if (PageSettings.bwg == null)
				{
					PageSettings.bwg = new PageSettings();
				}

				return PageSettings.bwg;
			}
		}

		/// <summary>
		/// Read-only and not cached. Each read calls Sentinel010.hiy() afresh and passes its result
		/// straight to Sentinel187.hyg, so the name follows whatever hiy() returns at that moment.
		/// </summary>
		public string ResolvedName
		{
			get
			{
				// No null check here: whatever hiy() returns, null included, goes directly into
				// hyg.
				return Sentinel187.hyg(Sentinel010.hiy());
			}
		}

		public string FallbackValue
		{
			get
			{
				// Returns null on every read, whatever state the static fields are in.
				return null;
			}
		}

		/// <summary>
		/// Set-only, with no getter. The stored value comes back into play only as the input that
		/// CachedValue passes to SingletonHolder394.hcq.
		/// </summary>
		public string OverrideValue
		{
			set
			{
				// Stored in a static field, so it is shared by every PageSettings object. A value
				// written after bwf already holds a non-empty result has no effect on CachedValue
				// until bwf becomes empty again, for example through a new construction.
				PageSettings.bwh = value;
			}
		}

		/// <summary>
		/// True only when hiy() returns a non-null value and bdj.jmj accepts that value.
		/// </summary>
		public bool IsAvailable
		{
			get
			{
				// The && short-circuits. When hiy() returns null, jmj is never called and the
				// result is false. hiy() is called a second time to get the argument for jmj, so
				// each read that passes the null check invokes it twice.
				return Sentinel010.hiy() != null && bdj.jmj(Sentinel010.hiy());
			}
		}

		/// <summary>
		/// Computes the value once and reuses it. bwf acts as the cache, and null or empty means
		/// nothing is stored yet.
		/// </summary>
		public string CachedValue
		{
			get
			{
				// Starts as null and is passed by ref, so hcq can assign it. If hcq leaves it
				// unassigned, null is what ends up stored in bwf.
				string text = null;
				// Both conditions must hold for the computation to run. Example: right after
				// construction bwf is "" and, if IsAvailable is true, hcq runs. If it sets text to
				// a non-empty string, that string is stored, and the next read skips this block
				// even when IsAvailable is still true. If hcq leaves text empty or null, the block
				// runs again on the next read. If IsAvailable is false, hcq is not called at all.
				if (IsAvailable && string.IsNullOrEmpty(PageSettings.bwf))
				{
					// Passes the current bwh, the last value written through OverrideValue, as
					// input; the result comes back through text.
					SingletonHolder394.hcq(PageSettings.bwh, ref text);
					// Written unconditionally after the call, so an empty or null result also
					// replaces the earlier empty string. Either way the cache check still treats
					// it as nothing stored.
					PageSettings.bwf = text;
				}

				// Returned even when IsAvailable is false or the block was skipped. In that case
				// the caller gets whatever bwf already holds: the empty string set by the
				// constructor, a null left by hcq, or a result cached by an earlier read.
				return PageSettings.bwf;
			}
		}
	}
}
