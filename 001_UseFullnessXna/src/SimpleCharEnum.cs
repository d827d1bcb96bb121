/*
 * Maps a small set of characters to a byte enum whose numeric value is each character's ASCII
 * code, with a StringEnum attribute carrying the same character as a string. It covers the NUL
 * character, both letter cases, the ten digits and a handful of symbols. Other ASCII codes are
 * absent, so casting such a byte yields a value that Enum.IsDefined rejects. A few members are
 * aliases that reuse another member's value.
 */
namespace UseFullness
{
    public enum SimpleCharEnum : byte
    {
        /// <summary>
        /// NUL is code 0, so this is also the enum's default value, the one an uninitialised field
        /// of this type holds.
        /// </summary>
        [StringEnum("\0")]          Null                = 0x00,
        
        /// <summary>
        /// Capitals run contiguously from 0x41 to 0x5A, so value minus 0x41 gives the alphabet
        /// position: Z is 0x5A - 0x41 = 25.
        /// </summary>
        [StringEnum("A")]           A                   = 0x41, //65
        [StringEnum("B")]           B                   = 0x42, //66
        [StringEnum("C")]           C                   = 0x43,
        [StringEnum("D")]           D                   = 0x44,
        [StringEnum("E")]           E                   = 0x45,
        [StringEnum("F")]           F                   = 0x46,
        [StringEnum("G")]           G                   = 0x47,
        [StringEnum("H")]           H                   = 0x48,
        [StringEnum("I")]           I                   = 0x49,
        [StringEnum("J")]           J                   = 0x4A,
        [StringEnum("K")]           K                   = 0x4B,
        [StringEnum("L")]           L                   = 0x4C,
        [StringEnum("M")]           M                   = 0x4D,
        [StringEnum("N")]           N                   = 0x4E,
        [StringEnum("O")]           O                   = 0x4F,
        [StringEnum("P")]           P                   = 0x50,
        [StringEnum("Q")]           Q                   = 0x51,
        [StringEnum("R")]           R                   = 0x52,
        [StringEnum("S")]           S                   = 0x53,
        [StringEnum("T")]           T                   = 0x54,
        [StringEnum("U")]           U                   = 0x55,
        [StringEnum("V")]           V                   = 0x56,
        [StringEnum("W")]           W                   = 0x57,
        [StringEnum("X")]           X                   = 0x58,
        [StringEnum("Y")]           Y                   = 0x59,
        [StringEnum("Z")]           Z                   = 0x5A, // 90

        /// <summary>
        /// Each lowercase letter is its capital plus 0x20; for example a is 0x41 + 0x20 = 0x61, so
        /// clearing or setting that bit switches case.
        /// </summary>
        [StringEnum("a")]           a                   = 0x61, //97
        [StringEnum("b")]           b                   = 0x62,
        [StringEnum("c")]           c                   = 0x63,
        [StringEnum("d")]           d                   = 0x64,
        [StringEnum("e")]           e                   = 0x65, //101
        [StringEnum("f")]           f                   = 0x66,
        [StringEnum("g")]           g                   = 0x67,
        [StringEnum("h")]           h                   = 0x68,
        [StringEnum("i")]           i                   = 0x69,
        [StringEnum("j")]           j                   = 0x6A,
        [StringEnum("k")]           k                   = 0x6B,
        [StringEnum("l")]           l                   = 0x6C,
        [StringEnum("m")]           m                   = 0x6D,
        [StringEnum("n")]           n                   = 0x6E,
        [StringEnum("o")]           o                   = 0x6F,
        [StringEnum("p")]           p                   = 0x70,
        [StringEnum("q")]           q                   = 0x71,
        [StringEnum("r")]           r                   = 0x72,
        [StringEnum("s")]           s                   = 0x73,
        [StringEnum("t")]           t                   = 0x74,
        [StringEnum("u")]           u                   = 0x75,
        [StringEnum("v")]           v                   = 0x76,
        [StringEnum("w")]           w                   = 0x77,
        [StringEnum("x")]           x                   = 0x78,
        [StringEnum("y")]           y                   = 0x79,
        [StringEnum("z")]           z                   = 0x7A, //122

        //Numbers
        [StringEnum("1")]           Number1             = 0x31, //49
        [StringEnum("2")]           Number2             = 0x32, //50
        [StringEnum("3")]           Number3             = 0x33, //51
        [StringEnum("4")]           Number4             = 0x34,
        [StringEnum("5")]           Number5             = 0x35,
        [StringEnum("6")]           Number6             = 0x36,
        [StringEnum("7")]           Number7             = 0x37,
        [StringEnum("8")]           Number8             = 0x38,
        [StringEnum("9")]           Number9             = 0x39,
        /// <summary>
        /// Declared after Number9 but holding the lowest digit code, so Enum.GetValues, which sorts
        /// by value, lists it first; for any digit, value minus 0x30 is its number, e.g. Number7 is
        /// 0x37 - 0x30 = 7.
        /// </summary>
        [StringEnum("0")]           Number0             = 0x30, //48

        //Symbols
        [StringEnum("_")]           _                   = 0x5F, //95
        /// <summary>
        /// Symbol members are declared in no code order; the underscore above is 0x5F and sits
        /// between the capitals and the lowercase letters by value.
        /// </summary>
        [StringEnum(",")]           Comma               = 0x2C, //44
        [StringEnum(".")]           Period              = 0x2E,
        /// <summary>
        /// Dot has no value of its own, so it equals Period and the two cannot be told apart once
        /// stored; this alias field carries no StringEnum attribute, nor do Dash, ParenthesisOpen
        /// and ParenthesisClose.
        /// </summary>
        Dot                         = Period,
        [StringEnum("+")]           Plus                = 0x2B, //43
        [StringEnum("-")]           Minus               = 0x2D,
        Dash                        = Minus,
        [StringEnum("@")]           At                  = 0x40, //64
        [StringEnum("^")]           Karat               = 0x5E, //94
        [StringEnum("&")]           Ampersand           = 0x26, //38
        [StringEnum("|")]           Pipe                = 0x7C, //124
        [StringEnum("(")]           ParenthesisLeft     = 0x28, //40
        ParenthesisOpen             = ParenthesisLeft,
        [StringEnum(")")]           ParenthesisRight    = 0x29,
        ParenthesisClose            = ParenthesisRight,
        [StringEnum("<")]           LessThan            = 0x3C,
        [StringEnum(">")]           GreaterThan         = 0x3E,
        /// <summary>
        /// Tilde, 0x7E, is the highest value here, so every member stays below 0x80 and fits the
        /// byte base type.
        /// </summary>
        [StringEnum("~")]           Tilde               = 0x7E //126
    }
}
