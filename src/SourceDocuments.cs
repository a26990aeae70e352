/*
 * Wraps a single SalesInvoices section, hands generation to it and relays its progress through its
 * own static OnNewLine event. Every progress step it raises or relays also pumps the Windows Forms
 * message loop, so a form that shows the progress can repaint during the export.
 */
using MicroIO;
using System;

namespace SAFT
{
    public class SourceDocuments
    {
        public delegate void _OnNewLine(int line, int total, string details);
        private static event _OnNewLine _onNewLine;
        public static event _OnNewLine OnNewLine
        {
            add { _onNewLine += value; }
            remove { _onNewLine -= value; }
        }
        private static void RaiseNewLine(int line, int total, string details)
        {
            if (_onNewLine != null)
                _onNewLine(line, total, details);
            // Runs even when no handler is subscribed, so the UI is serviced on every step either
            // way.
            System.Windows.Forms.Application.DoEvents();
        }
        #region sub: SalesInvoices_OnNewLine
        private static void SalesInvoices_OnNewLine(int line, int total, string details)
        {
            RaiseNewLine(line, total, details);
        }
        #endregion

        #region ctor

        public SourceDocuments()
        {
            Init();
        }

        private void Init()
        {
            _SalesInvoices = new SalesInvoices();
            // The SalesInvoices event and its handler are static; removing the handler before adding
            // it keeps one handler however many instances are built.
            global::SAFT.SalesInvoices.OnNewLine -= new global::SAFT.SalesInvoices._OnNewLine(SalesInvoices_OnNewLine);
            global::SAFT.SalesInvoices.OnNewLine += new global::SAFT.SalesInvoices._OnNewLine(SalesInvoices_OnNewLine);
        }

        #endregion

        #region Atributos

        private SalesInvoices _SalesInvoices;
        public SalesInvoices SalesInvoices
        {
            get { return _SalesInvoices; }
            set { _SalesInvoices = value; }
        }

        #endregion

        /// <summary>
        /// Returns the result of SalesInvoices.GerarFile, which is false when a numbering gap stops
        /// the export.
        /// </summary>
        public bool GerarSource(DateTime inicio, DateTime fim)
        {
            return _SalesInvoices.GerarFile(inicio, fim);
        }
    }
}
