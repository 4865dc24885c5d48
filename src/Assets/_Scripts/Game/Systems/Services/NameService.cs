/*
 * Builds random "first last" customer names by sex and tracks which names are in use, so a
 * generated name differs from every reserved one. The constructor merges each sex's given names
 * and surnames with the unisex lists from the settings names database, dropping empty entries and
 * duplicates. Callers reserve a name once they use it and unreserve it when done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

public class NameService : INameService
{
    private readonly List<string> _maleFirstNames;
    private readonly List<string> _maleSurNames;

    private readonly List<string> _femaleFirstNames;
    private readonly List<string> _femaleSurNames;

    /// <summary>
    /// A List, so a name reserved twice needs two UnreserveName calls; Remove takes out one copy
    /// each time.
    /// </summary>
    private readonly List<string> _namesTaken;

    public NameService()
    {
        var names = ServiceLocator.Instance.GetService<ISettingsService>().GetNamesDB();
        _maleFirstNames = names["Male Given"]
            .Concat(names["Unisex Given"])
            .Where(s => !String.IsNullOrEmpty(s))
            .Distinct()
            .ToList();

        _maleSurNames = names["Male Surname"]
            .Concat(names["Unisex Surname"])
            .Where(s => !String.IsNullOrEmpty(s))
            .Distinct()
            .ToList();

        _femaleFirstNames = names["Female Given"]
            .Concat(names["Unisex Given"])
            .Where(s => !String.IsNullOrEmpty(s))
            .Distinct()
            .ToList();

        _femaleSurNames = names["Female Surname"]
            .Concat(names["Unisex Surname"])
            .Where(s => !String.IsNullOrEmpty(s))
            .Distinct()
            .ToList();

        _namesTaken = new List<string>();
    }

    public void ReserveName(string name)
    {
        _namesTaken.Add(name);
    }

    public void UnreserveName(string name)
    {
        _namesTaken.Remove(name);
    }
    
    public string GenerateName(CustomerSex sex)
    {
        List<string> firstNames;
        List<string> lastNames;

        // Every sex other than Male draws from the female lists, which also hold the unisex names.
        if (sex == CustomerSex.Male)
        {
            firstNames = _maleFirstNames;
            lastNames = _maleSurNames;
        }
        else
        {
            firstNames = _femaleFirstNames;
            lastNames = _femaleSurNames;
        }

        var name = GenerateName(firstNames, lastNames);
        
        // Draws again until the pair is not in the reserved list, and ends only when such a
        // combination comes up.
        while (_namesTaken.Contains(name))
        {
            name = GenerateName(firstNames, lastNames);
        }

        return name;
    }

    private string GenerateName(List<string> firstNames, List<string> lastNames)
    {
        // Example: first "Sam" and last "Lee" give "Sam Lee", the same form as the strings
        // compared against the reserved list.
        return string.Format("{0} {1}", firstNames.xGetRandomItem(), lastNames.xGetRandomItem());
    }
}
