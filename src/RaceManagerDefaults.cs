/*
 * Builds the default career layout: four event groups of six races each. Every race is fixed to a
 * track, a race type, an entry fee, an AI difficulty and a descending prize list, and starts with
 * blank progress. The constructor builds this only when the current profile has no progress file
 * on disk; otherwise TrackAndRaceInfo stays null until something assigns it or calls
 * InitializeTracks. InitializeTracks calls GetTrackAndRaceInfo once per group and GetRaceProperty
 * once per race, appending in order, so a list position is the group or race index.
 * DifficultyMatrix is a separate static 10 by 5 by 5 table of AIDifficulty values that these
 * builders do not read.
 */
using System;
using System.Collections.Generic;
using IxlaVel.Gaming.Engine;
using IxlaVel.Gaming.Engine.IO;
using UnityEngine;
using System.IO;

public class RaceManagerDefaults {
    /// <summary>
    /// Holds one entry per event group, in the order InitializeTracks adds them. Each entry carries
    /// that group's races, its CurrentRaceIndex and its FinishedAllEvents flag. After construction
    /// it is null when a progress file exists, so readers must not assume it is set.
    /// </summary>
    public List<TrackAndRaceInformation> TrackAndRaceInfo;

    /// <summary>
    /// A new instance ends in one of two states: the full default layout, or a null list. There is
    /// no partially built state.
    /// </summary>
    public RaceManagerDefaults() {
        // The path is the platform-adjusted persistent data folder, then "/", the profile's
        // progress file name and the save files' extension (".gpdi"). Changing the extension or
        // the folder makes every existing save look absent, and defaults would be rebuilt over it.
        if (System.IO.File.Exists (IxlaVel.Gaming.Engine.IO.File.ReplacePath (Application.persistentDataPath) + "/" + _PGS.CurrentProfile.ProgressFileName + GameEngine.DefaultExtension))
            return;
        // This call is reached only when the progress file is absent. When the file is present the
        // constructor returns early, and TrackAndRaceInfo keeps its default null.
        InitializeTracks ();
    }

    /// <summary>
    /// The field is static, so every instance shares it, and any change to an entry is seen by all
    /// readers. Its size is 10 by 5 by 5, so valid indices run 0 to 9, 0 to 4 and 0 to 4; anything
    /// outside throws IndexOutOfRangeException. Hard values grow with the first index. Block 0 is
    /// Easy except a single Normal at [0,0,2]. Block 9 is all Hard in rows 0 to 2, and its row 4
    /// reads Normal, Easy, Normal, Normal, Normal, so [9,4,1] is Easy. Within each block the later
    /// rows lean easier.
    /// </summary>
    public static AIDifficulty[,,] DifficultyMatrix = new AIDifficulty[,,]{
        {
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Normal,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            }
        },
        {
            {
                AIDifficulty.Easy,
                AIDifficulty.Normal,
                AIDifficulty.Easy,
                AIDifficulty.Normal,
                AIDifficulty.Normal
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            }
        },
        {
            {
                AIDifficulty.Normal,
                AIDifficulty.Normal,
                AIDifficulty.Normal,
                AIDifficulty.Normal,
                AIDifficulty.Normal
            },
            {
                AIDifficulty.Normal,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Normal,
                AIDifficulty.Easy
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            }
        },
        {
            {
                AIDifficulty.Normal,
                AIDifficulty.Hard,
                AIDifficulty.Normal,
                AIDifficulty.Hard,
                AIDifficulty.Normal
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Normal,
                AIDifficulty.Easy,
                AIDifficulty.Normal,
                AIDifficulty.Normal
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            }
        },
        {
            {
                AIDifficulty.Normal,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard
            },
            {
                AIDifficulty.Normal,
                AIDifficulty.Normal,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Normal
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Normal,
                AIDifficulty.Normal,
                AIDifficulty.Easy
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            }
        },
        {
            {
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard
            },
            {
                AIDifficulty.Normal,
                AIDifficulty.Normal,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Normal,
                AIDifficulty.Normal,
                AIDifficulty.Normal
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            }
        },
        {
            {
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard
            },
            {
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard
            },
            {
                AIDifficulty.Hard,
                AIDifficulty.Normal,
                AIDifficulty.Normal,
                AIDifficulty.Hard,
                AIDifficulty.Normal
            },
            {
                AIDifficulty.Normal,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Normal,
                AIDifficulty.Easy
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            }
        },
        {
            {
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard
            },
            {
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard
            },
            {
                AIDifficulty.Normal,
                AIDifficulty.Normal,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Normal,
                AIDifficulty.Normal,
                AIDifficulty.Normal
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            }
        },
        {
            {
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard
            },
            {
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard
            },
            {
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard
            },
            {
                AIDifficulty.Normal,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Normal,
                AIDifficulty.Normal
            },
            {
                AIDifficulty.Easy,
                AIDifficulty.Normal,
                AIDifficulty.Normal,
                AIDifficulty.Easy,
                AIDifficulty.Easy
            }
        },
        {
            {
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard
            },
            {
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard
            },
            {
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard
            },
            {
                AIDifficulty.Hard,
                AIDifficulty.Normal,
                AIDifficulty.Hard,
                AIDifficulty.Hard,
                AIDifficulty.Hard
            },
            {
                AIDifficulty.Normal,
                AIDifficulty.Easy,
                AIDifficulty.Normal,
                AIDifficulty.Normal,
                AIDifficulty.Normal
            }
        }
    };

    /// <summary>
    /// Makes an empty event group: the race list is allocated but empty, the race index is 0 and
    /// FinishedAllEvents is false. Allocating the list here lets callers Add races straight away
    /// without a null check.
    /// </summary>
    TrackAndRaceInformation GetTrackAndRaceInfo() {
        TrackAndRaceInformation info = new TrackAndRaceInformation ();
        info.CurrentRaceIndex = 0;
        info.raceProperty = new List<RaceProperty> ();
        info.FinishedAllEvents = false;
        return info;
    }

    /// <summary>
    /// Packs one race's fixed settings together with a blank progress state. The prizes list is
    /// stored by reference, not copied, which is why each call site builds a fresh list. Reusing
    /// one list across races would make a prize edit on one race show up on all of them. The int
    /// literals passed as entry fees convert implicitly to float.
    /// </summary>
    RaceProperty GetRaceProperty(Track tr, RaceType rt, float entryFee, AIDifficulty aiDiff, List<int> prizes) {
        RaceProperty property = new RaceProperty ();
        property.track = tr;
        property.race = rt;
        property.EntryFees = entryFee;
        property.Difficulty = aiDiff;
        property.Prizes = prizes;
        // A default TimeSpan is zero, so BestTime starts as the text "00:00:00". Because it is
        // kept as a string, code that compares times must parse it back first.
        property.BestTime = new TimeSpan ().ToString ();
        // Scores starts as an empty list rather than null, and the race begins with no trophy.
        property.Scores = new List<int> ();
        property.trophy = Trophy.None;
        return property;
    }

    /// <summary>
    /// Discards any existing list and rebuilds all four groups from scratch. Calling it on a loaded
    /// profile therefore resets every race's best time, scores and trophy, and every group's
    /// progress. The order of the Add calls fixes the group and race indices. Prize count is not
    /// tied to race type. Most sprints carry two prizes and most other races six, but the fourth
    /// race of group 2 is a lap race with two, and three sprints carry six. Readers must use
    /// Prizes.Count rather than infer it from the type.
    /// </summary>
    public void InitializeTracks() {
        TrackAndRaceInfo = new List<TrackAndRaceInformation> ();

        // Group 0 uses Track1 to Track3, each twice, and every race but one runs at Easy.
        TrackAndRaceInformation info1 = GetTrackAndRaceInfo ();
        info1.CurrentRaceIndex = 0;
        // This is the first race of group 0. It charges an entry fee of 50 against a top prize of
        // 250, with six prize entries falling to 25 and totalling 650.
        info1.raceProperty.Add (GetRaceProperty (Track.Track1, RaceType.Knockout, 50, AIDifficulty.Easy, new List<int> () {
            250,
            150,
            100,
            75,
            50,
            25
        }));
        info1.raceProperty.Add (GetRaceProperty (Track.Track2, RaceType.LapRace, 100, AIDifficulty.Easy, new List<int> () {
            500,
            250,
            200,
            150,
            100,
            50
        }));
        // This is the only Normal race in group 0. It has the group's highest entry fee, 150, yet
        // as a sprint it pays only two prizes, 1000 and 250.
        info1.raceProperty.Add (GetRaceProperty (Track.Track3, RaceType.Sprint, 150, AIDifficulty.Normal, new List<int> () {
            1000,
            250
        }));
        info1.raceProperty.Add (GetRaceProperty (Track.Track1, RaceType.LapRace, 50, AIDifficulty.Easy, new List<int> () {
            250,
            150,
            100,
            75,
            50,
            25
        }));
        // This sprint still carries six prizes, the same scale as the lap race on Track2 above.
        info1.raceProperty.Add (GetRaceProperty (Track.Track2, RaceType.Sprint, 100, AIDifficulty.Easy, new List<int> () {
            500,
            250,
            200,
            150,
            100,
            50
        }));
        info1.raceProperty.Add (GetRaceProperty (Track.Track3, RaceType.Knockout, 100, AIDifficulty.Easy, new List<int> () {
            500,
            250,
            200,
            150,
            100,
            50
        }));
        // Appended first, so this group sits at index 0 in TrackAndRaceInfo.
        TrackAndRaceInfo.Add (info1);

        // Group 1 uses Track4 to Track6. Its first two races are Easy and its last four are
        // Normal.
        TrackAndRaceInformation info2 = GetTrackAndRaceInfo ();
        info2.CurrentRaceIndex = 0;
        info2.raceProperty.Add (GetRaceProperty (Track.Track4, RaceType.LapRace, 150, AIDifficulty.Easy, new List<int> () {
            700,
            350,
            250,
            200,
            150,
            100
        }));
        info2.raceProperty.Add (GetRaceProperty (Track.Track5, RaceType.Sprint, 200, AIDifficulty.Easy, new List<int> () {
            1250,
            350
        }));
        info2.raceProperty.Add (GetRaceProperty (Track.Track6, RaceType.Knockout, 100, AIDifficulty.Normal, new List<int> () {
            450,
            270,
            200,
            150,
            100,
            50
        }));
        info2.raceProperty.Add (GetRaceProperty (Track.Track4, RaceType.Sprint, 200, AIDifficulty.Normal, new List<int> () {
            1250,
            350
        }));
        info2.raceProperty.Add (GetRaceProperty (Track.Track5, RaceType.LapRace, 100, AIDifficulty.Normal, new List<int> () {
            450,
            270,
            200,
            150,
            100,
            50
        }));
        // Same settings as the third race of this group: a Track6 knockout at 100 with an
        // identical prize list. It still gets its own RaceProperty and its own list, so progress
        // recorded on one race does not touch the other.
        info2.raceProperty.Add (GetRaceProperty (Track.Track6, RaceType.Knockout, 100, AIDifficulty.Normal, new List<int> () {
            450,
            270,
            200,
            150,
            100,
            50
        }));
        // Appended second, at index 1.
        TrackAndRaceInfo.Add (info2);

        // Group 2 uses Track7 to Track9, and only its opening sprint is Easy.
        TrackAndRaceInformation info3 = GetTrackAndRaceInfo ();
        info3.CurrentRaceIndex = 0;
        info3.raceProperty.Add (GetRaceProperty (Track.Track7, RaceType.Sprint, 250, AIDifficulty.Easy, new List<int> () {
            1600,
            400
        }));
        info3.raceProperty.Add (GetRaceProperty (Track.Track8, RaceType.LapRace, 150, AIDifficulty.Normal, new List<int> () {
            750,
            450,
            350,
            250,
            150,
            100
        }));
        info3.raceProperty.Add (GetRaceProperty (Track.Track9, RaceType.Knockout, 200, AIDifficulty.Normal, new List<int> () {
            1000,
            500,
            400,
            350,
            250,
            150
        }));
        // This lap race takes the two-entry prize list of the Track7 sprint above, 1600 and 400,
        // along with that sprint's fee of 250.
        info3.raceProperty.Add (GetRaceProperty (Track.Track7, RaceType.LapRace, 250, AIDifficulty.Normal, new List<int> () {
            1600,
            400
        }));
        info3.raceProperty.Add (GetRaceProperty (Track.Track8, RaceType.Sprint, 150, AIDifficulty.Normal, new List<int> () {
            750,
            450,
            350,
            250,
            150,
            100
        }));
        // Same track and type as the third race of this group, but cheaper: 150 instead of 200,
        // with the smaller prize list to match.
        info3.raceProperty.Add (GetRaceProperty (Track.Track9, RaceType.Knockout, 150, AIDifficulty.Normal, new List<int> () {
            750,
            450,
            350,
            250,
            150,
            100
        }));
        // Appended third, at index 2.
        TrackAndRaceInfo.Add (info3);

        // Group 3 uses Track10 to Track12, every race is Normal, and entry fees run from 200 to
        // 300.
        TrackAndRaceInformation info4 = GetTrackAndRaceInfo ();
        info4.CurrentRaceIndex = 0;
        info4.raceProperty.Add (GetRaceProperty (Track.Track10, RaceType.LapRace, 200, AIDifficulty.Normal, new List<int> () {
            1150,
            700,
            550,
            400,
            250,
            150
        }));
        // This race has the highest entry fee in the whole layout, 300, paired with the largest
        // single prize, 2050.
        info4.raceProperty.Add (GetRaceProperty (Track.Track11, RaceType.Sprint, 300, AIDifficulty.Normal, new List<int> () {
            2050,
            550
        }));
        info4.raceProperty.Add (GetRaceProperty (Track.Track12, RaceType.Knockout, 250, AIDifficulty.Normal, new List<int> () {
            1400,
            700,
            650,
            550,
            350,
            200
        }));
        // A sprint that carries six prizes, the same scale as the Track10 lap race before it.
        info4.raceProperty.Add (GetRaceProperty (Track.Track10, RaceType.Sprint, 200, AIDifficulty.Normal, new List<int> () {
            1150,
            700,
            550,
            400,
            250,
            150
        }));
        // A lap race that reuses the knockout prize scale, 1400 down to 200, at a fee of 250.
        info4.raceProperty.Add (GetRaceProperty (Track.Track11, RaceType.LapRace, 250, AIDifficulty.Normal, new List<int> () {
            1400,
            700,
            650,
            550,
            350,
            200
        }));
        // Repeats the third race of this group exactly. As with the repeated knockout in group 1,
        // it is a separate object with its own prize list.
        info4.raceProperty.Add (GetRaceProperty (Track.Track12, RaceType.Knockout, 250, AIDifficulty.Normal, new List<int> () {
            1400,
            700,
            650,
            550,
            350,
            200
        }));
        // Appended last, at index 3, which gives four groups and 24 races in all.
        TrackAndRaceInfo.Add (info4);
    }
}
