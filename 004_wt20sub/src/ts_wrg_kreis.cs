using System.Linq;
using ns_tools;

namespace ns_wt20
{
	/// <summary>
	/// Medienkreis des WRG-Designers (frm_wrg, Rechnung mit Einheiten): die WTs eines Kreises werden der Reihe nach
	/// vom selben Medium durchströmt, der Austritt des einen ist der Eintritt des nächsten
	/// </summary>
	static public class ts_wrg_kreis
	{
		/// <summary>
		/// Nachrechnung eines WT des Kreises: setzt Medien- und Luftaustritt in RB und gibt das Quadrat der Änderung
		/// des Medienaustritts gegenüber dem Durchgang davor zurück
		/// </summary>
		static public Dim nachrechnen(ref to_tw_dim.WT_Daten WT, to_tw_dim.Randbedingungen RB, int max_segl)
		{
			var t_KA_alt = RB.theta_KA; // die Nachrechnung überschreibt den Austritt in RB
			WT = WT.WT_Nachrechnung(RB, max_segl, false);

			// im Gegenstrom tritt das Medium am ersten Segment aus (t_K1 ist das Medium zwischen erstem und zweitem Segment)
			var t_KA = WT.Gegenstrom ? WT.RR.First().Value.t_K2 : WT.RR.Last().Value.t_K2;

			RB.theta_KA = t_KA;
			RB.theta_LA = WT.RR.Last().Value.t_L2;
			RB.x_LA = WT.RR.Last().Value.x_L2;
			return (t_KA - t_KA_alt).pow2();
		}

		/// <summary> gemeinsamer Mediendurchsatz des Kreises: der mittlere Wärmekapazitätsstrom seiner n WTs (n / Σ 1/W) durch cp </summary>
		static public Dim durchsatz(int n, Dim p_one_over_k_A, Dim cp)
		{
			var dT = n / p_one_over_k_A;
			return dT / cp;
		}
	}
}
