/*
 * Runs two database checks before an export and blocks it with an error dialog when either check
 * finds problems. Duplicated product codes are checked first, then product descriptions shorter
 * than two characters. Returns true only when neither check reports a positive count.
 */
using MicroIO.Forms;
using MicroIO.Sige3.Business;
using System;

namespace SAFT
{
    public class SAFTUtils
    {
        #region VerificacoesAntesExportacaoSAFT
        /// <summary>
        /// A query result of null or DBNull counts as no problem. The method stops at the first
        /// positive count, so the description check does not run while duplicate codes exist.
        /// </summary>
        public static bool VerificacoesAntesExportacaoSAFT()
        {
            object codigoProdutoDuplicado = Sige3AppBase.Database.PropertiesProvider.VerificaCodigoProdutoDuplicado();
            if (codigoProdutoDuplicado != null && codigoProdutoDuplicado != DBNull.Value && (int)codigoProdutoDuplicado > 0)
            {
                // Picks singular or plural wording; a count of 3 gives "Existem 3 códigos", and a
                // count of 1 gives "Existe 1 código".
                string sValor = (int)codigoProdutoDuplicado == 1 ? "Existe " + codigoProdutoDuplicado + " código" : "Existem " + codigoProdutoDuplicado + " códigos";
                MsgBox.Go(MsgTipo.Erro, sValor + " de produtos duplicados.\nAltere os códigos e exporte de novo.", MsgBots.Ok);
                return false;
            }
            object descricaoCaracteresProdutos = Sige3AppBase.Database.PropertiesProvider.VerificaCaracteresDescricaoProduto();
            if (descricaoCaracteresProdutos != null && descricaoCaracteresProdutos != DBNull.Value && (int)descricaoCaracteresProdutos > 0)
            {
                string sValor = (int)descricaoCaracteresProdutos == 1 ? "Existe " + descricaoCaracteresProdutos + " produto" : "Existem " + descricaoCaracteresProdutos + " produtos";
                MsgBox.Go(MsgTipo.Erro, sValor + " com menos de 2 caracteres na descrição.\nAltere as descrições e exporte de novo.", MsgBots.Ok);
                return false;
            }
            return true;
        }
        #endregion
    }
}
