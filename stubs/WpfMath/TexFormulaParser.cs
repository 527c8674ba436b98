// Stand-in for the TeX parser of WpfMath, written for WT20: the list of the known \commands (atom_symbols, which
// WT20 offers in a menu) and the check of a formula for unbalanced braces and unknown \commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace WpfMath
{
	public class TexFormulaParser
	{
		/// <summary> one \command: menu group (may be empty), TeX atom type, name without the backslash </summary>
		public class to_atom_descr
		{
			public string group, type, name;
			internal string text;   // what the formula shows for it; null: shown as written
		}

		static readonly List<to_atom_descr> l_atoms = new List<to_atom_descr>();
		static readonly Dictionary<string, to_atom_descr> d_atoms;

		// "name text" pairs separated by blanks; a name without text is shown as written
		static void add(string group, string type, string pairs, bool with_text = true)
		{
			var a = pairs.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < a.Length; i += with_text ? 2 : 1)
				l_atoms.Add(new to_atom_descr { group = group, type = type, name = a[i], text = with_text ? a[i + 1] : null });
		}

		static TexFormulaParser()
		{
			add("Griechisch", "Ord", "alpha α beta β gamma γ delta δ epsilon ϵ varepsilon ε zeta ζ eta η theta θ vartheta ϑ iota ι kappa κ lambda λ mu μ nu ν xi ξ pi π varpi ϖ rho ρ varrho ϱ sigma σ varsigma ς tau τ upsilon υ phi ϕ varphi φ chi χ psi ψ omega ω");
			add("Griechisch", "Ord", "Gamma Γ Delta Δ Theta Θ Lambda Λ Xi Ξ Pi Π Sigma Σ Upsilon Υ Phi Φ Psi Ψ Omega Ω");
			add("", "Binäre Operatoren", "pm ± mp ∓ times × div ÷ cdot ⋅ ast ∗ star ⋆ circ ∘ bullet ∙ cap ∩ cup ∪ wedge ∧ vee ∨ oplus ⊕ otimes ⊗ setminus ∖");
			add("", "Relationen", "leq ≤ le ≤ geq ≥ ge ≥ neq ≠ ne ≠ approx ≈ equiv ≡ sim ∼ simeq ≃ cong ≅ propto ∝ ll ≪ gg ≫ subset ⊂ supset ⊃ subseteq ⊆ supseteq ⊇ in ∈ notin ∉ ni ∋ perp ⊥ parallel ∥ mid ∣");
			add("Pfeile", "Relationen", "leftarrow ← gets ← rightarrow → to → leftrightarrow ↔ Leftarrow ⇐ Rightarrow ⇒ Leftrightarrow ⇔ uparrow ↑ downarrow ↓ mapsto ↦");
			add("", "Große Operatoren", "sum ∑ prod ∏ coprod ∐ int ∫ iint ∬ iiint ∭ oint ∮ bigcup ⋃ bigcap ⋂");
			add("", "Zeichen", "infty ∞ partial ∂ nabla ∇ forall ∀ exists ∃ neg ¬ emptyset ∅ hbar ℏ ell ℓ Re ℜ Im ℑ aleph ℵ prime ′ angle ∠ triangle △ ldots … cdots ⋯ vdots ⋮ ddots ⋱ quad \u2003 qquad \u2003\u2003");
			add("Funktionen", "Op", "sin sin cos cos tan tan cot cot sec sec csc csc arcsin arcsin arccos arccos arctan arctan sinh sinh cosh cosh tanh tanh coth coth exp exp ln ln log log lg lg lim lim max max min min sup sup inf inf det det dim dim deg deg arg arg ker ker gcd gcd Pr Pr");
			add("Befehle", "Befehl", "frac sqrt left right overline underline vec hat bar dot ddot tilde mathrm mathbf mathit text", false);
			d_atoms = l_atoms.ToDictionary(a => a.name);
		}

		/// <summary> the \commands a formula may use </summary>
		public static List<to_atom_descr> atom_symbols() => l_atoms.ToList();

		// \name, or \ and one other character (\{ \} \, \\ ...)
		static readonly Regex rx_cmd = new Regex(@"\\([A-Za-z]+|[^A-Za-z]?)");
		const string control_symbols = "{}|_%#&$\\,;:! ";

		/// <summary> unbalanced braces and unknown \commands of a formula </summary>
		internal static List<Exception> errors(string formula)
		{
			var l = new List<Exception>();
			foreach (Match m in rx_cmd.Matches(formula))
			{
				var s = m.Groups[1].Value;
				bool known = s.Length == 1 && !char.IsLetter(s[0]) ? control_symbols.IndexOf(s[0]) >= 0 : d_atoms.ContainsKey(s);
				if (!known)
					l.Add(new FormatException("Unbekannter Befehl \\" + s + " an Stelle " + (m.Index + 1)));
			}
			int depth = 0;
			foreach (var c in rx_cmd.Replace(formula, " "))
				if (c == '{')
					depth++;
				else if (c == '}' && --depth < 0)
				{
					l.Add(new FormatException("} ohne {"));
					depth = 0;
				}
			if (depth > 0)
				l.Add(new FormatException(depth + " { ohne }"));
			return l;
		}

		/// <summary> the formula as plain text: known symbols as their characters, the rest as written </summary>
		internal static string display_text(string formula) => rx_cmd.Replace(formula, m => {
			var s = m.Groups[1].Value;
			if (d_atoms.TryGetValue(s, out var a))
				return a.text ?? m.Value;
			return s == "\\" ? "\n" : ",;: ".IndexOf(s) >= 0 ? " " : s == "!" ? "" : s;
		});
	}
}
