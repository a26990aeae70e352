/*
 * Builds an XML declaration in the Modelo46 namespace: a Rosto holding six Quadro sections.
 * Modelo46.Gerar sets the version to "1" and passes its arguments to Rosto.Gerar. Rosto.Gerar
 * fills each section: the tax office, the school NIF read through Escola.Get, the year, one
 * expense row per IRSList entry, an optional NIF and the declaration type. The constructors create
 * every section up front, so Gerar can assign into them without null checks.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using MicroIO.Business;
using MicroIO.Data.Sige3;
using MicroIO.Business.Financeiro;
using MicroIO.Business.Config;

namespace SAFT.Modelo {
	[Serializable()]
	[XmlRoot(Namespace="http://www.dgci.gov.pt/2009/Modelo46")]
	public class Modelo46
	{
		private Rosto _Rosto;

		public Modelo46() {
			Init() ;
		}
		private void Init() {
			_Rosto = new Rosto();
		}
		[XmlAttribute]
		public string versao { get; set; }
		public Rosto Rosto {
			get {return _Rosto;}
			set {_Rosto = value;}
		}
		/// <summary>
		/// Gerar returns true whenever Rosto.Gerar returns without throwing, so callers see false
		/// only if this method changes.
		/// </summary>
		internal bool Gerar(IRSList dl, string servicofinancas,string NIFTOC, long ano, string tipodeclaracao) {
			versao = "1";
			Rosto.Gerar(dl,servicofinancas,NIFTOC, ano,tipodeclaracao);
			return true;
		}
	}
	[Serializable()]
	public class Quadro01
	{
		public Quadro01() {
			Q01C01 = "";
		}
		public string Q01C01 { get; set; }

	}
	[Serializable()]
	public class Quadro02
	{
		public Quadro02() {
			Q02C01 = "";
		}
		public string Q02C01 { get; set; }
	}
	[Serializable()]
	public class Quadro03
	{
		public Quadro03() {
			Q03C01 = 0;
		}
		public long Q03C01 { get; set; }
	}
	[Serializable()]
	public class Quadro04
	{
		private Rostoq04T _Rostoq04T;

		public Quadro04() {
			Init() ;
		}
		private void Init() {
			Rostoq04T = new Rostoq04T();
		}
		public Rostoq04T Rostoq04T {
			get {return _Rostoq04T;}
			set {_Rostoq04T = value;}
		}


		/// <summary>
		/// Items is replaced on each call, so calling this twice does not duplicate rows. numero is
		/// 1-based; three entries give rows 1, 2 and 3. Each value is rounded to 2 decimals by
		/// MioConv.Arredondamento.
		/// </summary>
		internal void Gerar(IRSList dl) {
			Rostoq04T.Items = new List<Rostoq04T_Linha>();
			for(int n = 0;n < dl.Count;n++) {
				Rostoq04T_Linha l = new Rostoq04T_Linha();
				l.numero = n + 1;
				l.NIF = dl[n].NIF;
				l.ValorDespesa = MicroIO.MioConv.Arredondamento(dl[n].valor,2);
				l.NaturezaDespesa = dl[n].tipo;
				Rostoq04T.Items.Add(l);
			}
		}
	}  
	[Serializable()]
	public class Quadro05
	{
		/// <summary>
		/// Q05C01 stays null until Rosto.Gerar assigns it.
		/// </summary>
		public Quadro05() {
		}
		public string Q05C01 { get; set; }
	}
	[Serializable()]
	public class Quadro06
	{
		public Quadro06() {
			Q06C01 = "";
		}
		public string Q06C01 { get; set; }
	}
	[Serializable()]
	public class Rosto
	{
		private Quadro01 _Quadro01;
		private Quadro02 _Quadro02;
		private Quadro03 _Quadro03;
		private Quadro04 _Quadro04;
		private Quadro05 _Quadro05;
		private Quadro06 _Quadro06;

		public Rosto() {
			Init() ;
		}
		private void Init() {
			_Quadro01 = new Quadro01();
			_Quadro02 = new Quadro02();
			_Quadro03 = new Quadro03();
			_Quadro04 = new Quadro04();
			_Quadro05 = new Quadro05();
			_Quadro06 = new Quadro06();
		}
		public Quadro01 Quadro01 {
			get {return _Quadro01;}
			set {_Quadro01 = value;}
		}
		public Quadro02 Quadro02 {
			get {return _Quadro02;}
			set {_Quadro02 = value;}
		}
		public Quadro03 Quadro03 {
			get {return _Quadro03;}
			set {_Quadro03 = value;}
		}
		public Quadro04 Quadro04 {
			get {return _Quadro04;}
			set {_Quadro04 = value;}
		}
		public Quadro05 Quadro05 {
			get {return _Quadro05;}
			set {_Quadro05 = value;}
		}
		public Quadro06 Quadro06 {
			get {return _Quadro06;}
			set {_Quadro06 = value;}
		}

		/// <summary>
		/// Every section is overwritten on each call, apart from Quadro04, whose rows are rebuilt
		/// from dl.
		/// </summary>
		internal void Gerar(IRSList dl,string servicofinancas,string NIFTOC, long ano, string tipodeclaracao) {
			corEscola escola = Escola.Get();
			Quadro01.Q01C01 = servicofinancas;
			Quadro02.Q02C01 = escola.NIF;
			Quadro03.Q03C01 = ano;
			Quadro04.Gerar(dl);
			// A NIFTOC that is null, empty or "0" is written as an empty string. Any other value
			// is copied as given.
			if(!string.IsNullOrEmpty(NIFTOC) && NIFTOC != "0")
				Quadro05.Q05C01 = NIFTOC;
			else
				Quadro05.Q05C01 = "";
			Quadro06.Q06C01 = tipodeclaracao;
		}
	}
	[Serializable()]
	public class Rostoq04T_Linha
	{
		public Rostoq04T_Linha(){
		}
		/// <summary>
		/// numero is serialized as an XML attribute of its row element, not as a child element.
		/// </summary>
		[XmlAttribute]
		public int numero { get; set; }
		public string NIF { get; set; }
		public decimal ValorDespesa { get; set; }
		public string NaturezaDespesa { get; set; }
	}  
	[Serializable()]
	public class Rostoq04T
	{
		/// <summary>
		/// Each row is written as a repeated "Rostoq04T-Linha" element directly under Rostoq04T,
		/// with no wrapper element for the list.
		/// </summary>
		[XmlElement("Rostoq04T-Linha")]
		public List<Rostoq04T_Linha> Items;

		public Rostoq04T() {
		}
	}

}
