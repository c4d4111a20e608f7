/*
 * Keeps a team's id and its heroes' UIDs; SetHeroes rebuilds the list and HasHero queries it.
 */
using System.Collections.Generic;

/// <summary>A saved team: its id and its heroes' UIDs (0 = empty slot).</summary>
public class TeamProp
{
    public TeamProp(int id)
    {
        ID = id;
        HeroUIDs = new List<long>();
    }

    public int ID { get; private set; }

    public List<long> HeroUIDs { get; private set; }

    public bool HasHero(long uid)
    {
        return uid > 0 && HeroUIDs.Contains(uid);
    }

    public void SetHeroes(IEnumerable<long> uids)
    {
        HeroUIDs.Clear();
        foreach (long uid in uids)
        {
            // Zero or negative UIDs are skipped, so {5, 0, 7} stores [5, 7] with no empty-slot
            // gaps.
            if (uid > 0)
            {
                HeroUIDs.Add(uid);
            }
        }
    }
}
