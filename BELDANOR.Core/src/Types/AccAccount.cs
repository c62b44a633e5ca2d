/*
 * A mutable bag of account and appearance settings: identity strings such as names, nickname,
 * e-mail and country, plus integer template and colour keys for helmet, gloves and suit. It has no
 * behavior, so unset strings stay null and unset numbers stay zero.
 */
namespace BELDANOR.Core.Types
{
    public class AccAccount
    {
        public int exponent { get; set; }
        public int maxDop { get; set; }
        public int fillFactor { get; set; }
        public int mirrorLifetime { get; set; }
        public string gamePlatformUserId { get; set; }
        public string localMachineId { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string nickname { get; set; }
        public string eMail { get; set; }
        public string country { get; set; }
        public string discordUserName { get; set; }
        public int helmetTemplateKey { get; set; }
        public int helmetBaseColor { get; set; }
        public int helmetDetailColor { get; set; }
        public int helmetMaterialType { get; set; }
        public int helmetGlassColor { get; set; }
        /// <summary>
        /// Unlike the other helmet fields, the glass material type is held as a string, not an int.
        /// </summary>
        public string helmetGlassMaterialType { get; set; }
        public int glovesTemplateKey { get; set; }
        public int suitTemplateKey { get; set; }
        public int suitDetailColor1 { get; set; }
        public int suitDetailColor2 { get; set; }
    }
}
