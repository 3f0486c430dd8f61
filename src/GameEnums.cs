/// <summary>
/// The child's chosen character.
/// </summary>
public enum Sex {
    eBoy,
    eGirl
}

/// <summary>
/// Skin colours of the character; normal is the unset value and is shown as eYello.
/// </summary>
public enum SkinColour {
    normal = 0,
    eYello,
    eWhite,
    eBlack,
    eBrown,
    eUnknow
}

/// <summary>
/// The ten body systems, numbered as the levels are (level n is (BodyPart)n).
/// </summary>
public enum BodyPart {
    eUnknow = 0,
    eBodyDepartment = 1,
    eMuscle = 2,
    eSkeleton = 3,
    eDigestiveSystem = 4,
    eRespiratorySystem = 5,
    eBloodCirculation = 6,
    eNervousSystem = 7,
    eUrinarySystem = 8,
    eEndocrineSystem = 9,
    eImmuneSystem = 10
}

/// <summary>
/// The games a body system offers.
/// </summary>
public enum GameType {
    eIllustrate,
    ePuzzle,
    eMiniGame,
    eEat,
    eFindSame,
    eEatFlipCard
}

/// <summary>
/// Things the store sells; the member names are used in PlayerPrefs keys (e.g. "eCharacters_1").
/// </summary>
public enum ItemType {
    eAll,
    eCharacters,
    eBodysystems,
    eNoADs
}

/// <summary>
/// The app flavours built from these scripts.
/// </summary>
public enum Project {
    eProjectMiniGame,
    eProjectGirlPuzzle,
    eProjectBoyPuzzle
}

/// <summary>
/// Background music file names (under Sound/BgMusic/).
/// </summary>
public enum BgAudio {
    bgm_ui
}

/// <summary>
/// Sound effect file names (under Sound/Effect/).
/// </summary>
public enum GameAudio {
    button
}
