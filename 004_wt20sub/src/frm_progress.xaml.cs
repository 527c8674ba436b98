/*
 * A modal progress window that runs a ts_tools.to_thread_ worker and closes when the worker
 * finishes. run_thread wires the worker's callbacks to this window, starts the worker and then
 * waits in ShowModal. The callbacks are called from the worker and pass control updates to the UI
 * thread through call_async. On closing, the window requests an abort unless the result is OK,
 * then waits for the worker to end.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using ns_tools;
using ns_wpf_ex;

namespace ns_wt20
{
	/// <summary>
	/// Interaktionslogik für frm_progress.xaml
	/// </summary>
	public partial class frm_progress : ns_wpf_ex.WindowEx
	{
		public frm_progress()
		{
			this.InitializeComponent();
			
			lbl.Visibility=System.Windows.Visibility.Collapsed;
			odo.Visibility=System.Windows.Visibility.Collapsed;
		}
  
		/// <summary>
		/// In WPF a height of NaN means Auto, so by default the label sizes itself to its text.
		/// </summary>
		public void set_report(double height=double.NaN) {
			ts_tools.call_async(this,()=> {
				lbl.Height=height;
				lbl.Visibility=System.Windows.Visibility.Visible;
			});
		}
		public void set_odo_steps(int count) {
			odo.Minimum=0;
			odo.Maximum=count;
			odo.Visibility=System.Windows.Visibility.Visible;
		}
		public void odo_step(int steps) {
			odo.Value+=steps;	
		}
    
		private protected ts_tools.to_thread_ thread=null;
		public ModalResult run_thread(ts_tools.to_thread_ _thread) {
			start_calc();
			
			thread=_thread;
			_thread.f_finished+=signal_finished;
			
			// The callbacks are attached before run starts the worker, so they are in place for
			// its first report.
			_thread.f_signal_message=report_calc;
			_thread.f_set_odo_steps=report_set_odo_steps;
			_thread.f_signal_odo=report_odo_step;
			
			_thread.run();
			
			return ShowModal();
		}
    
		//	f_finished()
		protected void signal_finished(ts_tools.to_thread_ _thread) {
			ts_tools.call_async(this,()=> {
				// A Cancel already set by the abort button is kept; only an undecided result
				// becomes OK.
				if (ModalResult==ModalResult.None) ModalResult=ModalResult.OK;
				Close();
			});
		}
		
		private void btn_abort_Click(object sender, RoutedEventArgs e) {
			if (thread!=null) thread.request_abort();
			ModalResult=ModalResult.Cancel;
		}
		
		protected override void OnClosed(EventArgs e) {
			if (thread!=null) {
				if (ModalResult!=ModalResult.OK) thread.request_abort();
				thread.wait_end();
			}
			base.OnClosed(e);
		}
    
		private long last_tick=0L;
		private void start_calc() {
			last_tick=DateTime.Now.Ticks;
		}
		private void report_calc(ts_tools.to_thread_ thread, Func<string> f) {
			// Once an abort is requested, the worker's next message call throws inside the worker.
			if (thread.is_aborted()) throw new Exception("aborted");
			
			long now=DateTime.Now.Ticks;
			// A tick is 100 ns, so 10000*300 ticks is 300 ms; f builds the text only after that
			// much time has passed since the last update.
			if (now-last_tick>=10000L*300L) {
				string s=f();
				ts_tools.call_async(lbl,()=>lbl.Text=s);
				last_tick=now;
			}
		}
		private void report_set_odo_steps(ts_tools.to_thread_ thread, int count) {
			ts_tools.call_async(lbl,()=>set_odo_steps(count));
		}
		private void report_odo_step(ts_tools.to_thread_ thread, int steps) {
			ts_tools.call_async(lbl,()=>odo_step(steps));
		}
	}
}
