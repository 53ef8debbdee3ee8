namespace Zaldato.SignalConfigurationsControl {
   using System;
   using System.ComponentModel;
   using System.Drawing;
   using System.Windows.Forms;
   using log4net;
   using System.Windows.Forms.Integration;
   using Zaldato.SignalConfigurationsControl.ViewModels;

   public partial class SignalConfigurationsControl : UserControl, ISignalConfig {
      static readonly ILog Log = LogManager.GetLogger(typeof(SignalConfigurationsControl));

      private System.ComponentModel.IContainer components;
      /// <summary>
      /// Its DataContext is set to a SignalConfigUIModel in InitializeComponent, and every
      /// forwarding member casts to that type.
      /// </summary>
      private SignalConfigUI signalConfigUI;
      private ElementHost sigConfigUIHost;

      protected override void OnResize(EventArgs e) {
         // The base call runs first, so the model reads the new size.
         base.OnResize(e);
         ((SignalConfigUIModel)signalConfigUI.DataContext).UpdateSize();
      }

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing) {
         // sigConfigUIHost is a child in Controls, so base.Dispose disposes it, not components.
         if (disposing && (components != null)) {
            components.Dispose();
         }

         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent() {
         this.components = new System.ComponentModel.Container();
         sigConfigUIHost = new ElementHost();
         this.SuspendLayout();

         this.sigConfigUIHost.AutoSize = true;
         this.sigConfigUIHost.Dock = System.Windows.Forms.DockStyle.Fill;
         this.sigConfigUIHost.Location = new System.Drawing.Point(0, 0);
         this.sigConfigUIHost.Name = "sigConfigUIHost";
         this.sigConfigUIHost.Size = new System.Drawing.Size(1, 1);
         this.sigConfigUIHost.TabIndex = 0;
         this.sigConfigUIHost.Text = "signal config UI Host";

         this.signalConfigUI = new Zaldato.SignalConfigurationsControl.SignalConfigUI();
         this.signalConfigUI.DataContext = new SignalConfigUIModel();
         this.sigConfigUIHost.Child = this.signalConfigUI;

         this.Controls.Add(this.sigConfigUIHost);
         this.ResumeLayout(false);
         this.PerformLayout();

         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Name = "SignalConfigurationsControl";
         this.Size = new System.Drawing.Size(390, 350);
         this.ResumeLayout(false);
      }

      #endregion
   }
}
