/*
 * Configures level 1 by overriding hooks of shared base classes: LevelBase gets the level number,
 * FindSame and FoodUI get fixed name lists, and MiniGameUI runs a drag-and-drop puzzle. MiniGameUI
 * hides one randomly chosen part of the body under the scene's Game object. Dragging the item with
 * the same name onto it tweens a copy into place, removes that name from bodyDepartment, rebuilds
 * the item strip and pops in the next stat icon. After three matches it sends LevelUp to the Game
 * object; otherwise it schedules hiding another part. Sprites load from Resources under a Level1
 * path that depends on the skin colour stored in GameData.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class BodyDepartmentGame : LevelBase {

    void Start() {
        InitGame();
    }

    void Update() {
    }

    /// <summary>
    /// Level number reported to LevelBase; MiniGameUI below loads its assets from the matching
    /// Level1 folder.
    /// </summary>
    protected override int GetLevel() {
        return 1;
    }
}
namespace BodyDepartment {
    public class FindSame : FindSameBase {

        /// <summary>
        /// Twelve icon names handed to FindSameBase, which builds the matching game from them.
        /// </summary>
        protected override System.Collections.Generic.List<string> GetIconNames() {
            return new List<string> {
                "ear",
                "eyes",
                "foot",
                "hand",
                "mouth",
                "nose",

                "abdomen",
                "arm",
                "chest",
                "eyebrow",
                "hair",
                "leg"
            };
        }
    }

    public class FoodUI : FoodUIBase {

        /// <summary>
        /// Seven food names handed to FoodUIBase.
        /// </summary>
        protected override string[] GetFoodNames() {
            return new string[] { "steak", "egg", "cheese", "chicken",
            "salmon", "bread", "broccoli"};
        }
    }

    public class MiniGameUI : SplicingUIBase {
        private Transform gameRoot;
        /// <summary>
        /// Correct drops so far; it picks which StatsBar/StatN icon appears and ends the puzzle
        /// once it reaches 3.
        /// </summary>
        private int completeNumber = 0;

        /// <summary>
        /// gameRoot is assigned first because GetDragScale and HideRandomDepart both read it.
        /// </summary>
        protected new void Start() {
            gameRoot = GameObject.Find("Game").transform;
            base.Start();
            HideRandomDepart();
        }

        /// <summary>
        /// Picks a name still in bodyDepartment and finds the part of that name under
        /// Game/MiniGame/body. It turns off the sprite so the body shows a gap and turns on the
        /// BoxCollider2D there. Names removed after a match can't be picked again.
        /// </summary>
        private void HideRandomDepart() {
            string randomDepartName = bodyDepartment[Random.Range(0, bodyDepartment.Count)];
            Transform randomDepartTf = gameRoot.Find("MiniGame/body/" + randomDepartName);
            randomDepartTf.GetComponent<SpriteRenderer>().enabled = false;
            randomDepartTf.GetComponent<BoxCollider2D>().enabled = true;
        }

        protected override string[] GetPuzzleNames() {
            return new string[] {
                "chest",
                "ear",
                "eyebrows",
                "eyes",
                "foot",
                "hair",
                "hand",
                "head",
                "knee",
                "lower_arm",
                "mouth",
                "shank",
                "thigh",
                "tummy",
                "upper_arm",
                "waist"
            };
        }

        /// <summary>
        /// Only a drop where target and dragged item have the same GameObject name counts; anything
        /// else returns with no change. On a match a copy of the target starts at the dragged
        /// item's position and moves to the target over 1 second. All bookkeeping waits for that
        /// move to finish.
        /// </summary>
        public override void OnDragItemMatch(GameObject target, GameObject player, string name) {
            string targetName = target.name;
            string playerName = player.name;
            if (targetName != playerName) {
                return;
                
            }
            GameObject newTarget = CreateTarget(target);
            newTarget.transform.position = player.transform.position;
            newTarget.transform.localScale = target.transform.localScale;
            newTarget.transform.DOMove(target.transform.position, 1).OnComplete(delegate () {
                // The removal uses the name parameter, not targetName.
                bodyDepartment.Remove(name);
                // InitItems rebuilds the strip, so the scroll offset is saved first and restored
                // afterwards, keeping the view where the player left it.
                Vector2 itemsParentAp = itemsParent.GetComponent<RectTransform>().anchoredPosition;
                InitItems();
                itemsParent.GetComponent<RectTransform>().anchoredPosition = itemsParentAp;
                Object.DestroyImmediate(player);
                completeNumber++;
                // completeNumber is incremented first, so the first match shows StatsBar/Stat1,
                // the second Stat2, the third Stat3.
                GameObject stat = transform.Find("StatsBar/Stat" + completeNumber).gameObject;
                stat.SetActive(true);
                stat.transform.localScale = Vector3.zero;
                Sequence sequence = DOTween.Sequence();
                // Pop-in effect: scale 0 to 1.1 in 0.3 s, then settles to 1 in 0.2 s; the callback
                // runs after both steps.
                sequence.Append(stat.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f));
                sequence.Append(stat.transform.DOScale(Vector3.one, 0.2f));
                sequence.AppendCallback(delegate () {
                    if (completeNumber >= 3) {
                        PuzzleEnd();
                    } else {
                        // Before the third match, shows a particle and, after
                        // UIManager.LevelUpTime, hides a new random part.
                        UIManager.instance.ShowParticle(transform, Vector3.zero, "Particle/Prefab/InLevel");
                        ScheduleManager.Schedule(() => {
                            HideRandomDepart();
                        }, UIManager.LevelUpTime);
                    }
                });
            });
            // Runs at once, before the move finishes, so the dragged item can't be grabbed or seen
            // again while the copy is still moving.
            player.GetComponent<UGUIDrag>().enabled = false;
            player.SetActive(false);
        }

        protected override void PuzzleEnd() {
            var game = GameObject.Find("Game");
            game.SendMessage("LevelUp");
        }

        protected override string GetLevelFolderName() {
            return "Level1";
        }

        /// <summary>
        /// Builds the path as folder, Image/Splicing, skin folder, part name; for example, a white
        /// skin and part "ear" give Level1/Image/Splicing/White/ear. A skin not in the switch adds
        /// no colour folder.
        /// </summary>
        protected override Sprite GetPuzzleSprite(int idx) {
            string folderName = GetLevelFolderName();
            string path = folderName + "/Image/Splicing/";
            switch (GameData.instance.skin) {
                case SkinColour.eYello:
                    path += "Yellow/";
                    break;
                case SkinColour.eWhite:
                    path += "White/";
                    break;
                case SkinColour.eBlack:
                    path += "Black/";
                    break;
                case SkinColour.eBrown:
                    path += "Brown/";
                    break;
            }
            path += bodyDepartment[idx];
            return Resources.Load<Sprite>(path);
        }

        /// <summary>
        /// Same as GetPuzzleSprite but under UI/Splicing, and it returns null if no folder name is
        /// given.
        /// </summary>
        protected override Sprite GetIconSprite(int idx) {
            string folderName = GetLevelFolderName();
            if (folderName == null) {
                return null;
            }
            string path = folderName + "/UI/Splicing/";
            switch (GameData.instance.skin) {
                case SkinColour.eYello:
                    path += "Yellow/";
                    break;
                case SkinColour.eWhite:
                    path += "White/";
                    break;
                case SkinColour.eBlack:
                    path += "Black/";
                    break;
                case SkinColour.eBrown:
                    path += "Brown/";
                    break;
            }
            path += bodyDepartment[idx];
            return Resources.Load<Sprite>(path);
        }

        /// <summary>
        /// Dragged items use the body's x scale, so they match the size of the parts on the body.
        /// </summary>
        protected override float GetDragScale() {
            return gameRoot.Find("MiniGame/body").localScale.x;
        }
    }
}
