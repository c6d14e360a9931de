namespace Mobile.Base.Utils.Fonts
{
    // Glyphs of the "Ionicons" font family that the XAML uses through x:Static. No font file is
    // bundled, so only mapSC/listSC are fixed by the literals in ListPage.xaml; the others are
    // private-use code points chosen here.
    public static class IonIcons
    {
        public const string FontFamily = "Ionicons";
        public const string mapSC = "\uf203";
        public const string listSC = "\uf453";
    }

    public static class IoniconsFont
    {
        public const string FontFamily = "Ionicons";
        public const string CompassOutline = "\uf1b4";
        public const string TrashOutline = "\uf4c5";
        public const string BatteryFull = "\uf113";
        public const string BatteryHalf = "\uf114";
        public const string BatteryDead = "\uf112";
    }
}
