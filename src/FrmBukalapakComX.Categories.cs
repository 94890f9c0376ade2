/*
 * Maps a category name chosen in the form to the path segment that GetList puts after the base URL
 * when it builds a search page address. The table is fixed in code. A name is first reduced to a
 * 32-bit hash to pick a case, and is then compared in full against the one name that case accepts.
 * Only a full match sets the result. Any name without a case, or whose hash matches but whose text
 * differs, yields an empty string, which GetList replaces with the generic products path.
 */
using Obsalin.Shared;

namespace Obsalin {
    public partial class FrmBukalapakComX : FrmWithCallBack {
        /// <summary>
        /// Get Category ID based on its category. Hard coded and not dynamic.
        /// </summary>
        private string GetCategoryId(string category) {
            // Starts empty, so every miss returns the empty string that GetList treats as no
            // category. A miss can come from the default branch or from a failed comparison inside
            // a case.
            string CategoryID = "";
            // Switching on a hash lets one integer comparison pick the single candidate name
            // instead of testing every name in turn. The hash only narrows the choice, so each
            // case still needs the exact string check below it.
            switch (Fnv1aHasher.ComputeStringHash(category)) {
                // Each case pairs one accepted name with one path. To add a category, add a case
                // labelled with the new name's hash from the same hasher, plus a comparison
                // against that name. Without the right hash label the name never reaches any
                // comparison.
                case 0x00E13A32:
                    // String == is an ordinal, case-sensitive comparison. A name that differs only
                    // in letter case or surrounding spaces therefore falls through to the empty
                    // result, and the form passes Category.Text unchanged.
                    if (category == Module1.SERT("", 1353356571)) {
                        // Module1.SERT produces the path segment from the stored text and number.
                        // The result is inserted verbatim between the base URL plus a slash and
                        // the query string that GetList appends.
                        CategoryID = Module1.SERT("", 210210309);
                        // Leaving the switch here means the value just set is what the method
                        // returns.
                        break;
                    }
                    // Reached only when the hash matched but the text did not, meaning some other
                    // string shares this hash; CategoryID stays empty.
                    break;
                case 0x03414326:
                    if (category == Module1.SERT("៩៚ៃ៙៏ោ៉\u17DE", 752424876)) {
                        CategoryID = Module1.SERT("", 448253320);
                        break;
                    }
                    break;
                // Cases appear in ascending order of hash value, from 0x00E13A32 up to 0xFBDD62ED.
                // This order has no effect on which case matches, because each label is distinct.
                case 0x1C67A46E:
                    if (category == Module1.SERT("", 504779272)) {
                        CategoryID = Module1.SERT("", 623331105);
                        break;
                    }
                    break;
                case 0x42AA2625:
                    if (category == Module1.SERT("", 1683087780)) {
                        CategoryID = Module1.SERT("", 1300812907);
                        break;
                    }
                    break;
                case 0x4549803E:
                    if (category == Module1.SERT("", 364299500)) {
                        CategoryID = Module1.SERT("ᙄᘈᙗᙂᙕᙋᙂᙉᙀᙌᙆᙗᙆᙉᘊᙅᙆᙞᙎᘈᙗᙂᙕᙋᙂᙉᙀᙌᙆᙗᙆᙉᘊᙊᙆᙌᙆᙉ", 1987778087);
                        break;
                    }
                    break;
                case 0x46F1E520:
                    if (category == Module1.SERT("", 968944560)) {
                        CategoryID = Module1.SERT("꭛\uAB17ꭋꭈꭙꭊ꭛ꭙꬕꭕꭗꭌꭗꭊ\uAB17ꭙꭓꭋꭝꭋꭗꭊꭑꭋꬕꭕꭗꭌꭗꭊꬕꬍ\uAB00ꬊ\uAB0F\uAB17꭛ꭗꭎꭝꭊꬕꭕꭗꭌꭗꭊ", 1330752312);
                        break;
                    }
                    break;
                case 0x47753F09:
                    if (category == Module1.SERT("ꥑꤶ\uA95Dꥷꥻꥳꥤꥷ", 1350805782)) {
                        CategoryID = Module1.SERT("", 1255627074);
                        break;
                    }
                    break;
                case 0x4E69344A:
                    if (category == Module1.SERT("", 1213134229)) {
                        CategoryID = Module1.SERT("", 1495379661);
                        break;
                    }
                    break;
                case 0x6896087C:
                    if (category == Module1.SERT("", 1503640173)) {
                        CategoryID = Module1.SERT("", 247042842);
                        break;
                    }
                    break;
                case 0x73F99D3C:
                    if (category == Module1.SERT("", 1818318507)) {
                        CategoryID = Module1.SERT("", 401132750);
                        break;
                    }
                    break;
                case 0x7CB086BD:
                    if (category == Module1.SERT("", 537221865)) {
                        CategoryID = Module1.SERT("", 260536826);
                        break;
                    }
                    break;
                case 0x81A6F147:
                    if (category == Module1.SERT("", 213997010)) {
                        CategoryID = Module1.SERT("", 1495350966);
                        break;
                    }
                    break;
                case 0x8A56DC10:
                    if (category == Module1.SERT("", 1482059710)) {
                        CategoryID = Module1.SERT("", 2029732991);
                        break;
                    }
                    break;
                case 0x8B02C5D2:
                    if (category == Module1.SERT("", 1690059439)) {
                        CategoryID = Module1.SERT("", 845930292);
                        break;
                    }
                    break;
                case 0x9037DB3A:
                    if (category == Module1.SERT("", 1989628020)) {
                        CategoryID = Module1.SERT("", 369513370);
                        break;
                    }
                    break;
                case 0x9CEC9A12:
                    // Cases whose comparison text is supplied inline work the same way as the
                    // rest. The hash label must still be the hash of whatever SERT returns here,
                    // or the comparison can never be reached.
                    if (category == Module1.SERT("侱侓侈侓侎", 1353011196)) {
                        CategoryID = Module1.SERT("", 1927468508);
                        break;
                    }
                    break;
                case 0xA297A8BA:
                    if (category == Module1.SERT("➓➮➬➢➳⟧⟡⟧➑➨➲➤➯➢➵", 2075076551)) {
                        CategoryID = Module1.SERT("", 774563817);
                        break;
                    }
                    break;
                case 0xA676DAF2:
                    if (category == Module1.SERT("", 312131915)) {
                        CategoryID = Module1.SERT("", 974039200);
                        break;
                    }
                    break;
                case 0xA9C54D77:
                    if (category == Module1.SERT("", 616721159)) {
                        CategoryID = Module1.SERT("", 14459818);
                        break;
                    }
                    break;
                case 0xBD7CBFE9:
                    if (category == Module1.SERT("", 1758805211)) {
                        CategoryID = Module1.SERT("", 456710508);
                        break;
                    }
                    break;
                case 0xC93613FA:
                    if (category == Module1.SERT("", 609398762)) {
                        CategoryID = Module1.SERT("", 2128889319);
                        break;
                    }
                    break;
                case 0xCA413C05:
                    if (category == Module1.SERT("ྫྞྉྚྌྚྏྚྕ\u0FDBྩྎྖྚྒྷ\u0FDBྯྚྕྜྜྚ", 1974538235)) {
                        CategoryID = Module1.SERT("", 390217388);
                        break;
                    }
                    break;
                case 0xCBAAC102:
                    if (category == Module1.SERT("", 382389150)) {
                        CategoryID = Module1.SERT("ٗ؛ٕٜٛ٘نٕٕٓ؛ٖٕهّٟـ", 1104610868);
                        break;
                    }
                    break;
                case 0xCD5FCEAE:
                    if (category == Module1.SERT("", 1403841644)) {
                        CategoryID = Module1.SERT("", 968255252);
                        break;
                    }
                    break;
                case 0xD10FCAA3:
                    if (category == Module1.SERT("", 1372974293)) {
                        CategoryID = Module1.SERT("", 288477495);
                        break;
                    }
                    break;
                case 0xD34E2F67:
                    if (category == Module1.SERT("", 321471158)) {
                        CategoryID = Module1.SERT("", 365840803);
                        break;
                    }
                    break;
                case 0xD75949DD:
                    if (category == Module1.SERT("", 1072149869)) {
                        CategoryID = Module1.SERT("", 771218289);
                        break;
                    }
                    break;
                case 0xD81B2CB5:
                    if (category == Module1.SERT("", 1812567359)) {
                        CategoryID = Module1.SERT("", 1808050485);
                        break;
                    }
                    break;
                case 0xDAEC6BE0:
                    if (category == Module1.SERT("㉫㉏㉍㉐㉕㉔㉅㉒", 1432433184)) {
                        CategoryID = Module1.SERT("", 462716477);
                        break;
                    }
                    break;
                case 0xDBFF3437:
                    if (category == Module1.SERT("", 1732001160)) {
                        CategoryID = Module1.SERT("", 2025374884);
                        break;
                    }
                    break;
                case 0xDE8D0C3B:
                    if (category == Module1.SERT("", 460941127)) {
                        CategoryID = Module1.SERT("ญแขกฉฏฃใฃปขงฏแซฃฏฝ", 600641134);
                        break;
                    }
                    break;
                case 0xE7C23D79:
                    if (category == Module1.SERT("", 2693758)) {
                        CategoryID = Module1.SERT("", 672402438);
                        break;
                    }
                    break;
                case 0xEF3FBEA9:
                    if (category == Module1.SERT("", 1752191140)) {
                        CategoryID = Module1.SERT("", 1882243109);
                        break;
                    }
                    break;
                case 0xFBB43A06:
                    if (category == Module1.SERT("", 1316775296)) {
                        CategoryID = Module1.SERT("", 493339459);
                        break;
                    }
                    break;
                case 0xFBDD62ED:
                    if (category == Module1.SERT("", 136892781)) {
                        CategoryID = Module1.SERT("", 1991607881);
                        break;
                    }
                    break;
                // Every hash with no case ends here with the empty result, including hashes of
                // text typed freely into the category box.
                default:
                    break;
            }
            // Example: a name missing from the table returns empty, so GetList requests BaseUrl +
            // "/products?search[keywords]=...&page=1". A listed name returns its segment, giving
            // BaseUrl + "/" + segment + "?search[keywords]=...&page=1" instead.
            return CategoryID;
        }
    }
}
