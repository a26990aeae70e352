using System.IO;
using MicroIO.Forms;
using MicroIO.Business;
using MicroIO.Business.Documentos;
using System.Xml;
using System.Text;
using MicroIO.Data.Sige3;
using MicroIO.Business.Financeiro;
using MicroIO.Business.Config;
using System.Xml.Serialization;

namespace SAFT {
    public class SAFTModelo {
		private global::SAFT.Modelo.Modelo46 _Modelo46;

		/// <summary>
		/// Any existing file at caminho is deleted first, so the output is replaced outright
		/// instead of being partly overwritten.
		/// </summary>
		public bool GerarFile(string caminho,IRSList dl,string servicofinancas,string NIFTOC, long ano, string tipodeclaracao)  {
			_Modelo46 = new Modelo.Modelo46();
			bool b = _Modelo46.Gerar(dl,servicofinancas,NIFTOC, ano,tipodeclaracao);
			if(!b)
				return false;
			XmlSerializer s = new XmlSerializer(typeof(global::SAFT.Modelo.Modelo46));
			if(File.Exists(caminho))
				File.Delete(caminho);
			using(Stream f = File.OpenWrite(caminho)) {
				// The writer is closed before the stream so that buffered output is flushed. An
				// exception during serialization still closes the stream.
				XmlTextWriter w = new XmlTextWriter(f,Encoding.GetEncoding("ISO-8859-1"));
				w.Formatting = Formatting.Indented;
				s.Serialize(w,_Modelo46);
				w.Close();
				f.Close();
			}
			return true;
		}
    }
}
