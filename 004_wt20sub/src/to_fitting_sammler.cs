using ns_clarion;
using ns_mat_classes;

namespace ns_wt20
    {
/// <summary>1Anschlussverrohrung und einem Sammler um Gesamt-(Zwischen-)Aufnehmer-Gewicht/preis zu ermitteln.</summary>
public class to_fitting_sammler
{
/// <summary>
/// Pairs one fitting with one collector; both stay null until a caller assigns them.
/// </summary>
public to_fitting fitting;
public to_dbt_collector sammler;
}
}
