// Stand-in for the FormulaControl of WpfMath (a TeX formula renderer), written for WT20: a plain control that shows
// the formula as text (symbols such as \alpha as their characters) and reports unbalanced braces and unknown
// \commands in HasError and Errors. Foreground and FontWeight pass on to the text.
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace WpfMath.Controls
{
	public class FormulaControl : UserControl
	{
		readonly TextBlock tb = new TextBlock { FontSize = 20 };
		string formula = "";

		public FormulaControl()
		{
			Content = tb;
		}

		public string Formula
		{
			get => formula;
			set
			{
				formula = value ?? "";
				Errors = TexFormulaParser.errors(formula);
				tb.Text = HasError ? formula : TexFormulaParser.display_text(formula);
			}
		}

		/// <summary> size of the formula's font </summary>
		public double Scale
		{
			get => tb.FontSize;
			set => tb.FontSize = value;
		}

		public bool HasError => Errors.Count > 0;

		public List<Exception> Errors { get; private set; } = new List<Exception>();
	}
}
