/*
 * Builds a randomized store-style description for the active game type, with the game's name
 * filled in. GetDiscription picks a text family from ProjectSelector's current game type, and each
 * family hands its arrays to build_description. That method takes one short line and one opening
 * paragraph, then shuffles four section arrays and takes one variant from each. It joins the six
 * pieces with triple newlines after replacing each {0} with the name. All text lives in static
 * arrays, and a new section list is built per call, so the shuffle never changes the arrays' own
 * contents.
 */
using System.Collections.Generic;
using UnityEngine;

public class BubbleDescriptions
{
   

    /// <summary>
    /// Returns an empty string when the current game type is none of the three types checked below.
    /// BlockBlast and BlockBlast2 share the same toy_blast text, so only the game name tells their
    /// descriptions apart.
    /// </summary>
    public static string GetDiscription(string gameName)
    {
        // Starts empty so an unmatched game type falls through to the return with an empty result.
        string des = string.Empty;

        // These are separate ifs rather than else-ifs; they behave the same only because
        // CurrentGameType holds a single value when it is read.
        if(ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BubbleShooter)
        {
            des = bubble_description(gameName);
        }

        // BlockBlast routes to the toy_blast arrays; the next check does the same for BlockBlast2.
        if(ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BlockBlast)
        {
            des = toy_blast_description(gameName);
        }

        if (ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BlockBlast2)
        {
            des = toy_blast_description(gameName);
        }
        // Holds whichever branch matched last, or the initial empty string.
        return des;
    }

    /// <summary>
    /// Passes toy_blast_shorts as the one-line headline pool and toy_blast_start as the opening
    /// pool. The other four arrays go in a new list, which build_description is free to reorder.
    /// </summary>
    static string toy_blast_description(string gameName)
    {
        return build_description(toy_blast_shorts, toy_blast_start,
            new List<string[]> { toy_blast_levels, toy_blast_features, toy_blast_how_to_play, toy_blast_boosters }, gameName);
    }

    /// <summary>
    /// Same layout as toy_blast_description but over the bubbles_* arrays, so the text stays
    /// matched to the game type chosen in GetDiscription.
    /// </summary>
    static string bubble_description(string gameName)
    {
        return build_description(bubbles_shorts, bubbles_first,
            new List<string[]> { bubbles_levels, bubbles_features, bubbles_howtoplay, bubbles_boosts }, gameName);
    }

    /// <summary>
    /// The result always has six parts: shorts first, openings second, then one variant from each
    /// entry of sections in shuffled order. The caller's list is reordered in place, which is why
    /// both callers pass a freshly built list. Each part goes through string.Format with gameName
    /// as argument {0}. Any literal brace in the text other than {0} would make Format throw a
    /// FormatException.
    /// </summary>
    static string build_description(string[] shorts, string[] openings, List<string[]> sections, string gameName)
    {
        // Collected before joining so the fixed head (short, opening) stays ahead of the shuffled
        // body.
        List<string> parts = new List<string>();
        // The short line always comes first; the shorts arrays contain no {0}, so Format leaves
        // them unchanged.
        parts.Add(pick(shorts));
        // The opening always comes second, before any shuffled section.
        parts.Add(pick(openings));

        // Makes 20 random pair swaps over the section list. Random.Range with int bounds excludes
        // the upper bound, so with four sections both indices fall in 0..3. When first equals
        // second the swap does nothing, so some rounds leave the order as it was. Example: first =
        // 1, second = 3 exchanges the features and boosters arrays in the toy_blast list.
        for (int swap = 0; swap < 20; swap++)
        {
            int first = Random.Range(0, sections.Count);
            int second = Random.Range(0, sections.Count);
            string[] temp = sections[first];
            sections[first] = sections[second];
            sections[second] = temp;
        }

        // Takes exactly one variant from each section in its new order, adding four parts after
        // the head.
        foreach (string[] section in sections)
            parts.Add(pick(section));

        // The join prepends the separator before every part, including the first. Parts A and B
        // give "\n\n\nA\n\n\nB", so the text always starts with three newlines.
        string result = string.Empty;
        // Each part is formatted with gameName as it is appended. Example: "{0} have 3100 amazing
        // levels" with gameName "X" becomes "X have 3100 amazing levels".
        foreach (string part in parts)
            result = result + "\n\n\n" + string.Format(part, gameName);
        // Repeated string concatenation builds a new string per part; with six parts this stays
        // small.
        return result;
    }

    /// <summary>
    /// Picks one entry uniformly at random. options must be non-empty: Random.Range(0, 0) returns
    /// 0, and options[0] on an empty array throws IndexOutOfRangeException.
    /// </summary>
    static string pick(string[] options)
    {
        // The int overload of Random.Range excludes the upper bound, so the index runs from 0 to
        // options.Length - 1.
        return options[Random.Range(0, options.Length)];
    }

    /// <summary>
    /// Headline pool for the block-style games; it has no {0}, so the name never appears here.
    /// </summary>
    static string[] toy_blast_shorts = new string[]{
          "New Toy Boom Blast puzzle game with 3100 splashy levels and sweet jelly jam",
          "Fun Match Two with 3100 levels and exciting cookie crush mania time!",
          "3100 levels of sugar rush, candy pop, sweet jolly action and fun!",
          "New candy game like never before, match two and make them splash and crush",
          "3100 levels packed with sweet splashy jelly time, match two it all that",
          "New Match Two game with revolutionise game play and 3100 Jelly Splashing levels!"};

    /// <summary>
    /// Opening paragraphs for the block-style games; every {0} in an entry is replaced with the
    /// same game name. Adjacent literals joined by + form one entry, so this array has three
    /// entries.
    /// </summary>
    static string[] toy_blast_start = new string[]{
        "{0} is a new Match 2 with sweet 3100 levels, NO LIVES and many special surprises to keep you playing for long time!\n"+
        "unlike other match three games," +
        " {0} have mania gameplay that will require strategic thinking to solve the level puzzle and make the toy blast.\n"+
        "you will find it fun to play and pop the candy to bring down the toy blast and " +
        "complete the level.\n",

        "in {0} you tap on 2 similar color candy to make them splash and collect blast toy" +
        " to complete the 3100 boom levels.\n" +
        "with special sweet jelly items and surprised you will be jolly when playing {0} forever" +
        " with NO 5 LIVES system.\n" +
        "get your candy ready for a new crush with " +
        "bomb and missiles that will help you solve the level puzzle.\n",

        "Match two or three or more blocks of the same color with NO 5 LIFE SYSTEM " +
        "to clear the level and collect the toys from where they stuck.\n" +
        "But be careful! It is not that easy to save all the toys while your moves are limited! \n" +
        "You will solve puzzle to complete the level playing this super addictive game {0}. \n" +
        "No more crushing candies, breaking diamonds, crunching cookies or farming. \n" +
        "Bust the blocks and enjoy this colorful adventure!\n"
        

    };

    /// <summary>
    /// Level-count section variants; one is chosen per description and placed in a random position
    /// after the opening.
    /// </summary>
    static string[] toy_blast_levels = new string[]{
        "{0} have 3100 amazing levels to play with unique objective and gameplay, you will have to toy blast all the toys,\n" +
        "collect all the wonderful sweet candies and cookies, clear the jelly lollipops and to be careful from the chocolate bonbon that can spread and block you,\n" +
        "there is also sugar candy that will wrap around your favorite candies and turn them to sugar.\n" +
        "what more can be asked from this excellent game that you must try!\n",



        "Prepare yourself for 3100 jolly levels in {0}!, each level is unique and special with many different game types and objectives.\n" +
        "you will have to collect all the sweet cookies and swipe the jelly to make the toys fall down and toy blast to clear the level,\n" +
        "but you will have to think hard and watch out from the chocolate and cotton candy that takeover your crush candies.\n",


        "{0} have endless content with 3100 splash levels, each level specially designed with extra sweetness to be fun and challenging.\n" +
        "in each level you will have to complete different objectives with special gameplay such as bringing all the toys down to toy blast.\n" +
        "in others you will have to collect all the jelly and cookie and clear the cotton sugar candy that spread and take over your jam.\n"


    };


    /// <summary>
    /// How-to-play variants for the block-style games, shuffled among the other three sections.
    /// </summary>
    static string[] toy_blast_how_to_play = new string[]{
        "How to play {0} :tap and make match two by matching 2 candy of the same gummy color, "+
        "matching more then 5 will give you special cookie crush booster.\n" +
         "no need to switch and splash just touch the screen and they will match and blast and new candy will fall down,\n" +
         "some times boxes will fall down and they cannot be matched so you will have to match donuts near them to make them pop,\n" +
         "other obstacles like the chocolate and the cotton candy sugar and many more will be popped and clear once you make a match near them.\n",


        "{0} is easy to play just tap on two same candy and the will pop and " +
        "new candy will fall down.\n" +
         "to clear the ice, lock, chocolate and cotton sugar candy and other obstacles you will have to do a match near them,\n" +
        "some of tem spread and take over your candy so you will have to be strategic to solve the level puzzle,\n" +
         "remember to use the boosters to clear hard to reach cookies.\n",


        "To play {0} all you need to do is match 2 gummy to make them pop and do a match two, " +
        "when the toy blast new gummy will fall down,\n" +
        "you will have to bring all the toys down to make a toy blast in some levels and in others you will have to collect the jelly and cookie to reach the goal,\n" +
         "to clear obstacles just make match two near them and they will pop and blast, " +
        "make boom blast of 5 and more candy to get booster that will help you.\n"

    };

    /// <summary>
    /// Booster section variants, two entries; pick chooses between them with equal chance.
    /// </summary>
    static string[] toy_blast_boosters = new string[]{
        "{0} have wonderful sweet boosters to help you finish the level and clear a whole line to bring down the toy blast.\n" +
        "make match two of 5 to get star shooting rockets that will clear a whole line.\n" +
        "make match three of 7 to get bomb that will pop and blast all sugar donuts around it,\n" +
        "make match two of 9 to get special rainbow color bottle remedy that will change random cake color on screen to gummy color.\n" +
        "make more then 11 to create the cookie jam ball that send splashes to candy on screen and make them pop and blast, it will not toy blast.\n" +
        "you can also combine boosts to get a super lollipop boosts that clear all the jelly.\n",

        "{0} have wonderful sweet boosters that can reach hard to get places to bring down the toy blast.\n" +
        "make match two of 5 to get star shooting rockets that will clear a whole line of fruit jelly.\n" +
        "make match three of 7 to get gummy bomb that will pop and blast all the cotton candy sugar around it,\n" +
        "make match two of 9 to get special rainbow color bottle remedy filled with cookies that will change random cake color on screen to gummy color.\n" +
        "make match of more then 11 to create the jelly splash ball that send splashes to candy on screen and make them pop and blast, it will not toy blast.\n" +
        "you can also combine boosts to get a super sugar fruit boosts that clear all the gummy.\n"

    };
    /// <summary>
    /// Feature section variants. Some entries end their first literal with a colon and no newline,
    /// so the next sentence continues on the same line.
    /// </summary>
    static string[] toy_blast_features = new string[]{
        "{0} have many special features to unlock:\n" +
        "rainbow brush will color boom all the candy in the area and change them to different gummy color.\n"+
        "sugar hammer will crush and splash candy and donuts but it cant make toy blast.\n" +
        "magic witch saga star wand will cast a spell on a candy and make it crush and boom\n" +
        "chocolate bars and sugar cotton candy can spread and take over your gummy so make sure to make match two near them to make them toy blast.\n",


        "We made {0} very special with features to unlock:" +
        "rainbow brush will splash and boom all the candy in the area and change them to different sugar rush color.\n"+
        "sugar hammer will crush and splash candy and cookie but it cant make toy blast.\n" +
        "magic witch saga star wand will cast a spell on a gummy and make it crush and boom\n" +
        "chocolate bars and sugar cotton candy can spread and take over your gummy so make sure to make match two near them to make them toy blast.\n",


        "In {0} you will find special features to unlock:" +
        "rainbow brush will blast boom all the candy in the area and change them to different sugar fruit color.\n"+
        "cake hammer will crush and splash candy and gummy but it cant make toy blast.\n" +
        "magic witch saga star wand will cast a spell on a jelly jam and make it crush and boom\n" +
        "chocolate bars and sugar cotton candy can spread and take over your donuts so make sure to make match two near them to make them toy blast.\n"

    };

    ////////////////////////////////////////////////////////////////////Bubbles

    static string[] bubbles_shorts = new string[]{
        "New Bubble Blast Game, classic bubble shooter puzzle game",
        "Pop bubbles by shooting balls to match 3 color at this bubbles shooter pop game",
        "Play bubble shooter and shoot to burst! Amazing levels and unique bubbles",
        "Bubbles Shooter game with exciting new levels and design, just a pop ball fun",
        "The classic bubble shooter game with lots of levels and elements to bring fun",
        "Play Bubble Shooter the pop bubbles matching ball classic puzzle game",
        "bubble shooter game with lots of puzzle levels to keep you bursting bubbles",
        "Shoot bubbles to match three or more bubbles to burst and advance levels",
        "Bubbles Shooter game is the most addictive bubble shooting game ever!",
        "Can you handle the bubble shooter levels with ton of puzzles, popping & breaking",
        "New classic Shooting Bubble Buster game with many great levels",
        "Pop bubbles in any weather with NEW kind of bubbles like never seen before!"};

    /// <summary>
    /// Opening paragraphs for the bubble shooter. These entries do not end with a newline, so the
    /// triple-newline join alone separates them from the next part.
    /// </summary>
    static string[] bubbles_first = new string[]{
        "{0} is a great new bubble shooter game, like the classic bubble shooter and arcade bubble shooter version every one loves.\n" +
        "in {0} you will have many levels and unique features that make it better then the other bubble shooter game,\n" +
        "in {0} you dont just burst bubbles and finish the level, here you have very special levels design and unique ball mechanic\n" +
        "that will keep you playing for long time",


        "{0} is a new and improved version of the classic bubble shooter game with many interesting puzzle levels that have never seen before.\n" +
        "it is one of the best bubble shooter games on the store and it has many special balls to shoot and pop and many beautiful color and " +
        "interesting design.\n"+
        "{0} will keep you playing for long time because it is very fun for all ages from a game for kid,girl,boy to grown up people",


        "{0} is a free new buble shooter game with many great puzzle levels that you will have to clear and burst all the bubbles to pass.\n" +
        "this bubble shooter game have many features like the classic bubble shooter game and mutch more then just make a match all the time.\n" +
        "{0} will keep you thinking and planning how to complete the interesting levels with mutch fun and addiction"
        };

    /// <summary>
    /// Level section variants for the bubble shooter; three entries, shuffled with features,
    /// how-to-play and boosts.
    /// </summary>
    static string[] bubbles_levels = new string[]{
        "{0} will keep you playing for long time with many unique levels,\n"+
        "each level is specially designed to be fun and strategic and better then before,\n"+
        "in each level you will have to figure out the bubble puzzle and how to pop all the balls.",
        
        "{0} have many interesting puzzle levels, you will have to clear all bubbles to finish the level,\n"+
        "some balls are hard to reach and will keep you planning your moves in order to pop and burst all balls in the level",
   
        "Play {0} with lots of addicting levels that have many special balls that wont be easy to pop,\n" +
        "you will have to think how to solve the bubble puzzle in order to blast and pop all the bubbles\n"+
        "an continue to the next great popping level"
    };

    /// <summary>
    /// Special-ball section variants; each entry lists the ball types line by line, with {0} as the
    /// only format placeholder.
    /// </summary>
    static string[] bubbles_features = new string[]{
        "{0} is specially designed with unique bubble balls to pop, such as:\n"+
        "Spike Ball - pop and burst every thing it touches and doest do a match of 3 bubbles\n"+
        "Ice Ball - pop balls next to it and it will convert to their color\n"+
        "Question Ball - every time you shoot your bubble the color of the question ball will change\n"+
        "Cloud Ball - make a match of at least 3 of the same color as the cloud ball next to it to make it pop\n"+
        "Wood Ball - you will have to burst all the bubbles around it to make it fall down, this ball cannot be matched\n"+
        "and many more!!!",
        
        "We have created in {0} a special unique puzzle levels with special balls such as:" +
        "Spike Bubble - shoot a bubble next to it and if it doesn't match and pop then it will be burst by the spike\n"+
        "Ice Ball - when you will pop you bubbles next to it, it will make it become like their color\n"+
        "Question Ball - this special bubble will change it color every turn so think hard and plane your moves\n"+
        "Cloud Ball - to pop it you will have to make a connection of at least 3 of the same color next to it and burst them\n"+
        "Wood Ball - cannot be match, can only be destroyed if you make it fall down to using the special boosts\n"+
        "and many more!!!",
        
        "{0} is not like all other plain bubble shooter game, {0} have special bubbles:"+
        "Spike Bubble - shoot at it and didn't make a match? The bubble will burst\n"+
        "Ice Ball - change it color to the color of the bubbles that were popped next to it\n"+
        "Question Ball - will change it color every time you shoot a new bubble\n"+
        "Cloud Ball - it will have to be a part of a bubble match in order for it to be popped\n"+
        "Wood Ball - cannot be popped, only make it fall down or burst using the boosts\n"+
        "and many more!!!"
    };

    /// <summary>
    /// How-to-play variants for the bubble shooter; three entries built from concatenated literals.
    /// </summary>
    static string[] bubbles_howtoplay = new string[]{
        "How to play {0} ? Shoot bubbles by tapping the game board with your finger and choosing the direction you want the ball to be headed,\n"+
        "you can tap and hold your finger on the screen to see the dots aim that show where the ball will go to.\n"+
        "when you shoot a bubble you can aim on the walls on the side of  the screen to make it bounce and change direction.\n"+
        "shoot bubbles and make them hit similar color bubbles to make then pop and burst,\n"+
        "in order to do that you will have to make a connection of atleast match 3 of the same color,\n"+
        "make a connection of more then 3 to charge up your boosts that will help you overcome difficult puzzle levels and reach bubbles that are behind obstacles",
        
        "{0} is similar to the old school classic and arcade bubble shooters, shoot bubbles at a matching color bubble and make a match of atleast 3 with the same color\n"+
        "to make them burst, every buble you burst will charge your boosts that you can then blast where ever you choose to in order to clear the levels and get rid of\n" +
        "hard to reach places, just tap the screen to shoot a bubble, tap and hold to see the aim direction.\nremmember you can bounce balls from the side of the screen\n"+
        "and hit bubbles you couldn't hit with a straight line",
        
        "{0} is played like a classic bubble shooter game. Tap and hold your finger on the game board to see the aim direction with beautiful dots in the same color of your bubble,\n" +
        "release your finger to make the bubble blast in the direction you chosen to, remember you can bounce bubbles from the side of the screen and make it change direction\n" +
        " to reach hard to get places that a straight line couldn't do, pop 3 or more balls from the same color next to it and clear the level, every bubble you pop will\n" +
        "charge you boosts that will help you clear hard to reach bubbles and obstacles"
    };

    /// <summary>
    /// Boost section variants. Some lines join without "\n", so two boost descriptions run together
    /// on one line of the output.
    /// </summary>
    static string[] bubbles_boosts = new string[]{
        "{0} have many Unique Boosts the will help you complete each level:\n"+
        "Super Ball - Burst every thing in its way\n"+
        "Bomb Ball - Blast and Explode when it hit other bubblesSuper Aim - make the aiming dots longer and more precise to show you clearly where your ball will hit",
        
        "{0} is created with great boosts to pop and burst difficult bubbles:\n"+
        "Super Ball - Shoot this bubble to pop all balls it touches in its path\n"+
        "Bomb Ball - Pop and Burst all bubbles around it when it hit" +
        "Super Aim - special dots aim that show you where your ball will clearly hit even if it bounce from sides",
        
        "in {0} you can gain and use special boosts:\n"+
        "Super Ball - blast it in the direction you want to pop all bubbles and special bubble obstacles in the way\n"+
        "Bomb Ball - can be bounced from the sides and pop every thing it touches" +
        "Super Aim - dots aim that show where the ball will hit accurately"
    };


}
