/*
 * Builds two JSON strings once, when the class is first used, from fixed four-column tables. Each
 * table row becomes a dictionary: its first cell goes under the id column, and its English cell
 * goes under every language name. The two Chinese cells then replace their own columns. JsonMapper
 * serializes the list of rows. Static initializers run in textual order, so LANGUAGES, KEYS and
 * LEVELS must stay declared above localStrings, or ToJson would read null arrays.
 */
using System.Collections.Generic;
using LitJson;

namespace lua {
    /// <summary>
    /// The text table Localization reads: each entry is a JSON array of rows, keyed by "Key" (UI
    /// texts) or "Level" (the body system descriptions, "1" to "10"), with one column per
    /// language. Languages without their own translation show the English text.
    /// </summary>
    public static class LocalString {

        /// <summary>
        /// These names become the JSON column names, so each row gets one column for each of the
        /// eleven. A language added here gets the English text until ToJson sets a column of its
        /// own for it. The two Chinese names are listed so that their columns exist even before
        /// ToJson overwrites them.
        /// </summary>
        private static readonly string[] LANGUAGES = {
            "English", "ChineseSimplified", "ChineseTraditional", "Korean", "Arabic", "French",
            "German", "Spanish", "Russian", "Italian", "Japanese"
        };

        // key, English, Simplified Chinese, Traditional Chinese
        private static readonly string[,] KEYS = {
            { "Restore", "Restore", "恢复购买", "恢復購買" },
            { "Do you like this game?", "Do you like this game?", "你喜欢这个游戏吗？", "你喜歡這個遊戲嗎？" },
            { "No", "No", "不喜欢", "不喜歡" },
            { "Yes", "Yes", "喜欢", "喜歡" },
            { "Disagree", "Disagree", "不同意", "不同意" },
            { "Agree", "Agree", "同意", "同意" },
            { "Great! Do you like to rate us?", "Great! Would you like to rate us?", "太好了！给我们评个分吧？", "太好了！給我們評個分吧？" },
            { "Remove Ads", "Remove Ads", "去除广告", "去除廣告" },
            { "Rate Us", "Rate Us", "给我们评分", "給我們評分" },
            { "Service Terms", "Service Terms", "服务条款", "服務條款" },
            { "Privacy Policy", "Privacy Policy", "隐私政策", "隱私政策" },
            { "Eyesight Protection", "Eyesight Protection", "护眼模式", "護眼模式" },
            { "Playing Time", "Playing Time", "游戏时间", "遊戲時間" },
            { "Break Time", "Break Time", "休息时间", "休息時間" },
            { "Follow Us", "Follow Us", "关注我们", "關注我們" },
            { "Are you a grown-up?", "Are you a grown-up?", "你是大人吗？", "你是大人嗎？" },
            { "Please enter your year of birth.", "Please enter your year of birth.", "请输入你的出生年份。", "請輸入你的出生年份。" },
            { "Message", "This part is for parents only.", "这里只给家长使用。", "這裡只給家長使用。" },
            { "Language", "Language", "语言", "語言" },
            { "NoAds", "No video is ready right now. Please try again later.", "暂时没有可以播放的视频，请稍后再试。", "暫時沒有可以播放的影片，請稍後再試。" },
            { "DescriptFont", "English", "SimplifiedChinese", "TraditionalChinese" }
        };

        // level, English, Simplified Chinese, Traditional Chinese
        private static readonly string[,] LEVELS = {
            { "1", "Our body has a head, a neck, a chest, a tummy, two arms and two legs. Each part has its own job, and together they help us move, play and grow.",
                "我们的身体有头、脖子、胸部、肚子、两只手臂和两条腿。每个部位都有自己的工作，一起帮助我们活动、玩耍和长大。",
                "我們的身體有頭、脖子、胸部、肚子、兩隻手臂和兩條腿。每個部位都有自己的工作，一起幫助我們活動、玩耍和長大。" },
            { "2", "Muscles pull on our bones so we can walk, jump, smile and lift things. Exercise and good food make them strong.",
                "肌肉拉动骨头，让我们能走路、跳跃、微笑和举起东西。多运动、好好吃饭，肌肉就会变得强壮。",
                "肌肉拉動骨頭，讓我們能走路、跳躍、微笑和舉起東西。多運動、好好吃飯，肌肉就會變得強壯。" },
            { "3", "Our skeleton is made of more than 200 bones. It holds our body up and keeps our brain, heart and lungs safe.",
                "骨骼由两百多块骨头组成。它撑起我们的身体，保护大脑、心脏和肺。",
                "骨骼由兩百多塊骨頭組成。它撐起我們的身體，保護大腦、心臟和肺。" },
            { "4", "When we eat, food goes down the food pipe into the stomach and the intestines. There it is broken into tiny pieces that give us energy.",
                "我们吃东西时，食物经过食道进入胃和肠子，在那里被分解成很小的养分，给我们能量。",
                "我們吃東西時，食物經過食道進入胃和腸子，在那裡被分解成很小的養分，給我們能量。" },
            { "5", "We breathe in air through the nose and mouth, and it goes down to our lungs. The lungs take oxygen from the air, and we breathe out what we don't need.",
                "我们用鼻子和嘴巴吸气，空气进入肺里。肺从空气中拿走氧气，再把不需要的气体呼出去。",
                "我們用鼻子和嘴巴吸氣，空氣進入肺裡。肺從空氣中拿走氧氣，再把不需要的氣體呼出去。" },
            { "6", "The heart is a pump that pushes blood all around the body. Blood carries oxygen and food to every part of us.",
                "心脏像一个水泵，把血液送到全身。血液把氧气和养分运到身体的每个地方。",
                "心臟像一個水泵，把血液送到全身。血液把氧氣和養分運到身體的每個地方。" },
            { "7", "The brain is the boss of the body. It sends messages along the nerves to tell the body what to do, and it lets us see, hear, feel and think.",
                "大脑是身体的指挥官。它通过神经传递信息，告诉身体该做什么，还让我们能看、听、感觉和思考。",
                "大腦是身體的指揮官。它通過神經傳遞信息，告訴身體該做什麼，還讓我們能看、聽、感覺和思考。" },
            { "8", "The kidneys clean our blood and turn extra water and waste into urine. The urine waits in the bladder until we go to the toilet.",
                "肾脏清洁我们的血液，把多余的水和废物变成尿液。尿液存在膀胱里，等我们去上厕所。",
                "腎臟清潔我們的血液，把多餘的水和廢物變成尿液。尿液存在膀胱裡，等我們去上廁所。" },
            { "9", "Glands make hormones, tiny messengers that travel in the blood. They help us grow, give us energy and keep the body in balance.",
                "腺体会制造激素，它们是在血液里旅行的小信使，帮助我们长大、给我们能量，让身体保持平衡。",
                "腺體會製造激素，它們是在血液裡旅行的小信使，幫助我們長大、給我們能量，讓身體保持平衡。" },
            { "10", "The immune system protects us from germs. White blood cells fight bacteria and viruses to keep us healthy.",
                "免疫系统保护我们不被病菌伤害。白细胞会和细菌、病毒战斗，让我们保持健康。",
                "免疫系統保護我們不被病菌傷害。白細胞會和細菌、病毒戰鬥，讓我們保持健康。" }
        };

        /// <summary>
        /// Index 0 holds the UI texts keyed by "Key", and index 1 holds the level descriptions
        /// keyed by "Level". Readers that pick an entry by position depend on this order.
        /// </summary>
        public static readonly string[] localStrings = {
            ToJson("Key", KEYS),
            ToJson("Level", LEVELS)
        };

        /// <summary>
        /// Reads cells 0 to 3 of each row, so every table needs at least four columns or indexing
        /// throws. A row's id need not equal its English text: "Message" maps to a whole sentence.
        /// For example, the row Yes/Yes/喜欢/喜歡 with idColumn "Key" becomes Key=Yes, English=Yes,
        /// French=Yes and so on, with ChineseSimplified=喜欢 and ChineseTraditional=喜歡, for twelve
        /// entries in all.
        /// </summary>
        private static string ToJson(string idColumn, string[,] table) {
            List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
            for (int i = 0; i < table.GetLength(0); i++) {
                Dictionary<string, string> row = new Dictionary<string, string>();
                row[idColumn] = table[i, 0];
                // The English cell goes under all eleven languages first, and the two Chinese
                // columns are overwritten after the loop. If those assignments came before the
                // loop, English would replace them.
                foreach (string language in LANGUAGES) {
                    row[language] = table[i, 1];
                }
                row["ChineseSimplified"] = table[i, 2];
                row["ChineseTraditional"] = table[i, 3];
                rows.Add(row);
            }
            // The list of row dictionaries becomes one JSON array with an object for each row.
            return JsonMapper.ToJson(rows);
        }
    }
}
